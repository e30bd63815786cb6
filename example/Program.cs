// The start: does the engine's part. Builds the scenes "Loading" and "Game" in code, runs frames,
// turns typed lines into taps and drags, and prints one line of what the screen shows after each.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	/// <summary>
	/// Null until the Game scene's builder runs, and Start sets it null again; while it is null,
	/// Screen reports only "loading" and button names do nothing.
	/// </summary>
	static Menu menu;
	/// <summary>
	/// The 39 shop cells in index order, the same array the Shop holds, so "cell N" reaches cell N
	/// directly.
	/// </summary>
	static ShopCell[] cells;
	/// <summary>
	/// The banner that GoogleAds shows or hides, kept here so Screen can list it.
	/// </summary>
	static GameObject banner;

	public static void Main() {
		Start();
		string line;
		while((line = Console.ReadLine()) != null)
			Console.WriteLine(Do(line));
	}

	/// <summary>
	/// Can run again: it drops the old menu and lifts the finger. The builders must be registered
	/// before Boot, since Boot builds "Loading" straight from the scenes table; "Game" is built
	/// only once a scene change names it.
	/// </summary>
	public static void Start() {
		menu = null;
		Input.held = false;
		Engine.scenes["Loading"] = () => Add<Loading>("Loading");
		Engine.scenes["Game"] = BuildGame;
		Engine.Boot("Loading");
	}

	/// <summary>
	/// wait S, down X Z, move X Z, up, cell N, or a Menu button's name; one frame runs after each.
	/// </summary>
	public static string Do(string line) {
		// An empty or blank line gives no words, so FirstOrDefault yields null and only one frame
		// runs.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int frames = 1;
		switch(words.FirstOrDefault()) {
		case "wait":
			// Seconds become frames at the fixed 60 per second: "wait 0.5" runs 30 frames, and
			// "wait 0" runs none.
			frames = (int)Math.Round(float.Parse(words[1]) * 60f);
			break;
		case "down":
		case "move":
			// The finger at the screen point where world (X, 3.5, Z) shows.
			Vector3 view = Camera.main.WorldToViewportPoint(new Vector3(float.Parse(words[1]), 3.5f, float.Parse(words[2])));
			// With the camera at height 20 and size 8, half the view width is 4.5, so world (1, 2)
			// gives viewport (0.611, 0.625) and pixels (330, 600), which Tile's ray maps back to x
			// 1, z 2.
			Input.mousePosition = new Vector3(view.x * UnityEngine.Screen.width, view.y * UnityEngine.Screen.height, 0);
			// down and move both just hold the finger at that point; Tile drags only from its
			// second touching frame on, and only once the game has started, so a down followed by
			// moves drags by their difference.
			Input.held = true;
			break;
		case "up":
			Input.held = false;
			break;
		case "cell":
			// N must be 0 to 38; a cell in a hidden shop is ignored, but a frame still runs.
			ShopCell cell = cells[int.Parse(words[1])];
			if(cell.gameObject.activeInHierarchy)
				cell.Select();
			break;
		case null:
			break;
		default:
			// Buttons take no taps while the raycaster is off, as on screen.
			MethodInfo button = typeof(Menu).GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if(menu != null && button != null && GamePlay.Instance.raycaster.enabled)
				button.Invoke(menu, null);
			break;
		}
		for(int i = 0; i < frames; i++)
			Engine.Frame();
		return Screen();
	}

	/// <summary>
	/// Builds one line: the shown panels, then diamonds, sound, tile, platforms and the diamonds
	/// lying on them, joined by " | ".
	/// </summary>
	static string Screen() {
		if(menu == null)
			return "loading";
		GamePlay game = GamePlay.Instance;
		Tile tile = Tile.Instance;
		// Turns the tile's texture back into its pattern number, as Tile.UpdateTexture sets it: no
		// texture is 0, the tile's own texture is not among the patterns and gives -1 + 2 = 1, and
		// patterns[3] gives 5.
		Texture texture = tile.meshRenderer.material.mainTexture;
		(string, GameObject)[] panels = {
			("menu", game.mainButtons), ("end", game.endGameButtons), ("best " + game.scoreBestLabel.text, game.scoreBestLabel.gameObject),
			("shop " + game.shop.GetComponent<Shop>().patternLabel.text, game.shop), ("banner", banner), ("hint", game.gesture.gameObject),
			("score " + game.scoreLabel.text, game.scoreLabel.gameObject)
		};
		// A panel is named only while it and all its parents are active, always in the array's
		// order.
		return string.Join(" | ", string.Join(" ", panels.Where(panel => panel.Item2.activeInHierarchy).Select(panel => panel.Item1)),
			"diamonds " + game.diamondsLabel.text + (game.addDiamondsCG.alpha > 0f ? " " + game.addDiamondsLabel.text : ""),
			"sound " + (SoundBase.Instance.audioSource.volume > 0f ? "on" : "off"),
			$"tile {tile.transform.position.x:0.00} {tile.transform.position.z:0.00} size {tile.tileSizeX:0.00}x{tile.tileSizeZ:0.00} pattern {(texture == null ? 0 : Array.FindIndex(tile.patterns, each => each.texture == texture) + 2)}",
			"platforms" + string.Concat(Platform_Base.Instance.GetComponentsInChildren<Platform>().Select(each => At(each) + Colour(each.meshRenderer.material.color))),
			"diamonds on them" + string.Concat(Platform_Base.Instance.GetComponentsInChildren<Diamond>().Select(At)));
	}

	static string Colour(Color c) => $" colour {c.r:0.00},{c.g:0.00},{c.b:0.00}";

	static string At(Component each) => $" ({each.transform.position.x:0.00} {each.transform.position.y:0.00} {each.transform.position.z:0.00})";

	/// <summary>
	/// The parent is set first and keeps the new object's world origin, so its local position
	/// becomes minus the parent's. Objects start active, so SetActive(true) changes nothing here
	/// and waking waits for the scene load.
	/// </summary>
	static GameObject Make(string name, Component parent = null, bool active = true) {
		GameObject go = new GameObject(name);
		if(parent != null)
			go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, Component parent = null, bool active = true) where T : Component, new() => Make(name, parent, active).AddComponent<T>();

	/// <summary>Every object, prefab and field that the game's scripts use; the art is blank.</summary>
	static void BuildGame() {
		Add<Camera>("Main Camera").transform.position = new Vector3(0, 20, 0);

		GamePlay game = Add<GamePlay>("GamePlay");
		Colors colors = game.gameObject.AddComponent<Colors>();
		colors.tileColors = new[] { new Color(1, .6f, .2f), new Color(.2f, .6f, 1), new Color(.6f, 1, .2f) };
		colors.platformColors = new[] { new Color(.9f, .3f, .3f), new Color(.3f, .9f, .3f), new Color(.3f, .3f, .9f), new Color(.9f, .9f, .3f) };
		SoundBase sound = game.gameObject.AddComponent<SoundBase>();
		sound.audioSource = game.gameObject.AddComponent<AudioSource>();
		sound.click = new AudioClip();
		sound.start = new AudioClip();
		sound.endGame = new AudioClip();
		sound.diamond = new AudioClip();
		sound.music = new AudioClip();
		game.gameObject.AddComponent<Purchaser>();
		// At the scene's root and inactive; GoogleAds.Start shows it unless no-ads was bought.
		banner = Make("Banner", null, false);
		game.gameObject.AddComponent<GoogleAds>().banner = banner;

		// Its enabled flag is what Do checks before letting a button name through.
		GraphicRaycaster canvas = Add<GraphicRaycaster>("Canvas");
		game.raycaster = canvas;
		menu = canvas.gameObject.AddComponent<Menu>();
		menu.soundOn = new Sprite();
		menu.soundOff = new Sprite();
		game.hail = Make("Hail", canvas);
		game.mainButtons = Make("MainButtons", canvas);
		menu.soundImage = Add<Image>("Sound", game.mainButtons.transform);
		// Hidden at first, like the score, the hint and the shop below, so Screen leaves them out
		// until the game shows them.
		game.endGameButtons = Make("EndGameButtons", canvas, false);
		game.scoreBestLabel = Add<Text>("Best", game.endGameButtons.transform);
		game.scoreLabel = Add<Text>("Score", canvas, false);
		game.gesture = Add<Image>("Gesture", canvas, false);
		game.diamondsLabel = Add<Text>("Diamonds", canvas);
		game.addDiamondsCG = Add<CanvasGroup>("AddDiamonds", canvas);
		// Starts faded out, so Screen leaves off the count of added diamonds.
		game.addDiamondsCG.alpha = 0f;
		game.addDiamondsLabel = game.addDiamondsCG.gameObject.AddComponent<Text>();
		Shop shop = Add<Shop>("Shop", canvas, false);
		game.shop = shop.gameObject;
		shop.restoreButton = Make("Restore", shop);
		shop.patternLabel = Add<Text>("Patterns", shop);
		cells = shop.cells = Enumerable.Range(0, 39).Select(i => {
			ShopCell cell = Add<ShopCell>("Cell " + i, shop);
			cell.index = i;
			cell.selected = Make("Selected", cell, false);
			cell.texture = cell.gameObject.AddComponent<Image>();
			return cell;
		}).ToArray();

		Tile tile = Add<Tile>("Tile");
		// Height 3.5 matches the plane that Tile follows the finger on and the height that Do aims
		// at.
		tile.transform.position = new Vector3(0, 3.5f, 0);
		// Tile.Awake takes this scale as its start size, so the tile begins 2 by 2.
		tile.transform.localScale = new Vector3(2, .2f, 2);
		tile.gameObject.AddComponent<BoxCollider>();
		tile.meshRenderer = tile.gameObject.AddComponent<MeshRenderer>();
		// A texture of its own, so pattern 1 shows differently from the plain pattern 0.
		tile.meshRenderer.material = new Material { mainTexture = new Texture() };
		tile.shadow = Make("Shadow", tile, false);
		// 37 patterns give pattern numbers 2 to 38; with 0 and 1 that makes 39, as many as the
		// shop cells.
		tile.patterns = Enumerable.Range(0, 37).Select(i => new Sprite()).ToArray();

		MeshRenderer rubble = Add<MeshRenderer>("Rubble");
		rubble.material = new Material();
		rubble.gameObject.AddComponent<Rubble>().meshRenderer = rubble;
		// Out of the scene: it neither wakes nor updates, and only its copies take part.
		Engine.Prefab(rubble.gameObject);

		Platform platform = Add<Platform>("Platform");
		platform.meshFilter = platform.gameObject.AddComponent<MeshFilter>();
		// 48 vertices and 48 normals, all zero.
		platform.meshFilter.sharedMesh = new Mesh { vertices = new Vector3[48], normals = new Vector3[48] };
		platform.meshRenderer = platform.gameObject.AddComponent<MeshRenderer>();
		platform.meshRenderer.material = new Material();
		platform.particlesEnd = Add<ParticleSystem>("ParticlesEnd", platform, false);
		// The rubble prefab lies outside the platform's tree, so each platform copy keeps pointing
		// at this one prefab rather than at a copy of it.
		platform.rubblePrefab = rubble.gameObject;
		Engine.Prefab(platform.gameObject);

		Diamond diamond = Add<Diamond>("Diamond");
		diamond.mesh = Make("Mesh", diamond);
		diamond.bcollider = diamond.gameObject.AddComponent<BoxCollider>();
		Engine.Prefab(diamond.gameObject);

		// Stays in the scene and wakes with it, holding the two prefabs it copies from.
		Platform_Base platforms = Add<Platform_Base>("Platforms");
		platforms.platformPrefab = platform.gameObject;
		platforms.diamondPrefab = diamond.gameObject;
	}
}
