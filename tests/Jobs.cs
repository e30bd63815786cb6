/*
 * Runs the game headless through text commands: Program.Start boots it and each Program.Do runs
 * one command (a tap, a named button or "wait" seconds) and returns a one-line summary of what is
 * on screen. The helpers build on that: Do chains commands, Printed captures console output, Until
 * polls with short waits, and Drag and Pass steer the tile over the next rising platform. The
 * tests share singletons, PlayerPrefs and Console.Out, so parallel runs are disabled and every
 * test starts from the constructor's reset.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job from a fresh start, through the scenes that example/ builds.
/// </summary>
public class Jobs {
	/// <summary>
	/// xUnit builds a new instance for every test, so this reset runs before each one: it drops the
	/// PlayerPrefs.txt file on disk, clears the paid flag and boots the game again.
	/// </summary>
	public Jobs() {
		File.Delete("PlayerPrefs.txt");
		Store.paid = false;
		Restart();
	}

	/// <summary>
	/// A boot shows "loading" at 0.9 s and the menu by 1.1 s, so after this every test starts at
	/// the menu.
	/// </summary>
	static void Restart() {
		Program.Start();
		Program.Do("wait 1.1");
	}

	/// <summary>
	/// Only the last command's summary is returned. Called with no lines, Last throws
	/// InvalidOperationException.
	/// </summary>
	static string Do(params string[] lines) => lines.Select(Program.Do).ToList().Last();

	/// <summary>
	/// The game reports opened links, share text and leaderboard entries only on the console, so
	/// output is redirected to a StringWriter for these commands and then restored.
	/// </summary>
	static string Printed(params string[] lines) {
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		Do(lines);
		Console.SetOut(console);
		return printed.ToString();
	}

	/// <summary>
	/// Platforms rise toward the tile, so the lowest one is the next to arrive. First throws if
	/// there are no platforms.
	/// </summary>
	static Platform Next => Platform_Base.Instance.GetComponentsInChildren<Platform>().OrderBy(each => each.transform.position.y).First();

	static Vector3 TilePosition => Tile.Instance.transform.position;

	/// <summary>
	/// Polls in 0.05 s steps for at most 400 steps, so 20 s of game time. It then returns even if
	/// the condition never held, and the caller's asserts report the failure.
	/// </summary>
	static void Until(Func<bool> done) {
		for(int i = 0; i < 400 && !done(); i++)
			Program.Do("wait 0.05");
	}

	/// <summary>Drags the tile to (x, z) and lets go.</summary>
	static void Drag(float x, float z) {
		// Coordinates are x and z on the ground plane. The press starts where the tile is now, so
		// the move carries it.
		Do($"down {TilePosition.x} {TilePosition.z}", $"move {x} {z}", "up");
	}

	/// <summary>Drags the tile dx off the next hole and waits until the hole has passed it.</summary>
	static void Pass(float dx = 0f) {
		// The platform is captured first because Next changes once it passes. The wait also ends
		// if the game ends, which is what a miss with a large dx does.
		Platform platform = Next;
		Drag(platform.transform.position.x + dx, platform.transform.position.z);
		Until(() => platform.transform.position.y >= 5f || !GamePlay.Instance.gameStarted);
	}

	[Fact]
	public void StartLoadsTheGameAndShowsSavedDiamonds() {
		ZPlayerPrefs.SetInt(GamePlay.sDiamonds, 7);
		ZPlayerPrefs.Save();
		// This second boot reads the 7 saved just above.
		Program.Start();
		Assert.Equal("loading", Do("wait 0.9"));
		Assert.StartsWith("menu banner | diamonds 7 |", Do("wait 0.2"));
	}

	[Fact]
	public void PlayStartsAGame() {
		Assert.StartsWith("banner hint score 0 |", Do("Play"));
		Assert.True(Tile.Instance.shadow.activeSelf && SoundBase.Instance.audioSource.isPlaying);
		Assert.InRange(Next.transform.position.y, -8f, -7.9f);
		Assert.DoesNotContain("hint", Do("wait 3.1"));
	}

	[Fact]
	public void TileFollowsTheFingerOnlyInAGameAndNotOverAHole() {
		// Outside a game a drag leaves the tile at x 0.
		Drag(1, 1);
		Assert.Equal(0f, TilePosition.x);
		Do("Play");
		Platform platform = Next;
		Vector3 hole = platform.transform.position;
		Do("down 0 0", $"move {hole.x} {hole.z}");
		Assert.Equal(hole.x, TilePosition.x, 3);
		// At y 3.3 the tile stays on the hole's x when the finger moves 1 off. By y 4.8 it follows
		// again but stops 0.5 off, where the finger is 1.5 off.
		Until(() => platform.transform.position.y >= 3.3f);
		Do($"move {hole.x + 1} {hole.z}");
		Assert.Equal(hole.x, TilePosition.x, 3);
		Until(() => platform.transform.position.y >= 4.8f);
		Do($"move {hole.x + 1.5f} {hole.z}");
		Assert.Equal(hole.x + .5f, TilePosition.x, 3);
	}

	[Fact]
	public void PassingAHoleCutsTheOverhang() {
		Do("Play");
		Platform platform = Next;
		float x = platform.transform.position.x;
		// Worked numbers: the tile is 2 wide and 0.5 off the hole, so it spans x-0.5 to x+1.5.
		// After the cut it is 1.75 wide and centred on x+0.375, so it spans x-0.5 to x+1.25 and
		// 0.25 was cut off the right edge.
		Drag(x + .5f, platform.transform.position.z);
		Until(() => GamePlay.Instance.score == 1);
		Assert.Single(platform.GetComponentsInChildren<Rubble>());
		Assert.Equal(1.75f, Tile.Instance.tileSizeX, 3);
		Assert.Equal(2f, Tile.Instance.tileSizeZ);
		Assert.Equal(x + .375f, TilePosition.x, 3);
		Assert.Equal(.045f, GamePlay.Instance.speed, 4);
		Assert.False(Tile.Instance.shadow.activeSelf);
		Until(() => Next != platform);
		Do("wait 0.1");
		Assert.Equal(1.125f, Next.meshFilter.mesh.vertices[2].x, 3);
	}

	[Fact]
	public void MissEndsTheGame() {
		// The count starts at 1, so this record is counted as the second.
		PlayerPrefs.SetInt("beatBestScoreCount", 1);
		Do("Play");
		Pass();
		Pass(3f);
		Assert.StartsWith("end best NEW RECORD", Do("wait 0"));
		Assert.Equal(1, PlayerPrefs.GetInt(GamePlay.sScoreBest));
		// The second record asks for a review through the native call, and the game goes on.
		Assert.Equal(3, GamePlay.Instance.beatBestScoreCount);
		Assert.NotEqual(new Color(1, 1, 1), Tile.Instance.meshRenderer.material.color);
		Do("Retry", "Play");
		// A miss with score 0 keeps the best at 1.
		Pass(3f);
		Assert.StartsWith("end best BEST  1", Do("wait 0"));
	}

	[Fact]
	public void DiamondsAreCaughtAndPaidAtGameEnd() {
		Do("Play");
		for(int i = 0; i < 5; i++)
			Pass();
		Vector3 diamond = Next.GetComponentsInChildren<Diamond>().Single().transform.position;
		Drag(diamond.x, diamond.z);
		Until(() => GamePlay.Instance.diamonds == 1);
		// The summary shows the total and the gain since the last one.
		Assert.Contains("diamonds 1 +1", Do("wait 0"));
		for(int i = 0; i < 6; i++)
			Pass();
		// The tile may catch the next diamond too on its way.
		int caught = GamePlay.Instance.diamonds;
		Pass(3f);
		Assert.Equal(11, GamePlay.Instance.score);
		// Diamonds reach PlayerPrefs only when the game ends.
		Assert.Equal(caught + 1, PlayerPrefs.GetInt(GamePlay.sDiamonds));
	}

	[Fact]
	public void RetryClearsTheBoard() {
		Do("Play");
		Pass(.5f);
		Pass(3f);
		// Retry returns to the menu with the tile back at 0,0, size 2x2, pattern 1 and no
		// platforms.
		Assert.Equal("menu banner | diamonds 0 | sound on | tile 0.00 0.00 size 2.00x2.00 pattern 1 | platforms | diamonds on them", Do("Retry"));
		Assert.Equal(new Color(1, 1, 1), Tile.Instance.meshRenderer.material.color);
		Do("Play");
		// A new game then starts with exactly one platform.
		Assert.Single(Platform_Base.Instance.GetComponentsInChildren<Platform>());
	}

	[Fact]
	public void SoundToggleIsKept() {
		Assert.Contains("sound off", Do("ToogleSounds"));
		// The toggle is saved as 0 under "Sound" and is read back on the restart below.
		Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
		Restart();
		Assert.Contains("sound off", Do("wait 0"));
		Assert.Contains("sound on", Do("ToogleSounds"));
	}

	[Fact]
	public void ShopBuysAndSelectsPatterns() {
		Assert.StartsWith("shop 1/39 banner", Do("DiamondsMenu"));
		ShopCell[] cells = Shop.Instance.cells;
		Assert.True(cells[1].selected.activeSelf);
		// With 0 diamonds the tap buys nothing. With 250, the same cell costs 200, leaving 50, and
		// raises the unlock count to 2.
		Assert.Contains("1/39 banner | diamonds 0 |", Do("cell 5"));
		GamePlay.Instance.diamonds = 250;
		Assert.Contains("2/39 banner | diamonds 50 -200", Do("cell 5"));
		Assert.Equal(50, PlayerPrefs.GetInt(GamePlay.sDiamonds));
		// Shop cell indices run 2 above pattern indices, so cell 5 shows patterns[3].
		Assert.Same(Tile.Instance.patterns[3], cells[5].texture.sprite);
		// A tap on an owned cell selects it and saves its cell index as the pattern.
		Do("cell 5");
		Assert.False(cells[1].selected.activeSelf);
		Assert.True(cells[5].selected.activeSelf);
		Assert.Equal(5, PlayerPrefs.GetInt(GamePlay.sPattern));
		Assert.Same(Tile.Instance.patterns[3].texture, Tile.Instance.meshRenderer.material.mainTexture);
		Assert.StartsWith("menu banner", Do("BackFromDiamondsMenu"));
	}

	[Fact]
	public void NoAdsOnlyWhenPaid() {
		Assert.Contains("banner", Do("NoAds", "RestorePurchase"));
		Store.paid = true;
		// Being paid alone keeps the banner; the NoAds command then removes it, and it stays off
		// after a restart.
		Assert.DoesNotContain("banner", Do("NoAds"));
		Restart();
		Assert.DoesNotContain("banner", Do("wait 0"));
	}

	[Fact]
	public void LeaderboardsSignInThenShowScores() {
		// The first call only signs in; the call after a scored game prints the reported score.
		Do("Leaderboards");
		Assert.True(Social.localUser.authenticated);
		Do("Play");
		Pass();
		Pass(3f);
		Assert.Contains("leaderboard LEADERBOARD_ID: 1", Printed("Leaderboards"));
		Restart();
		Assert.True(Social.localUser.authenticated);
	}

	[Fact]
	public void RateLikeAndShareOpenTheirLinks() {
		Do("Play");
		Pass();
		Pass(3f);
		string printed = Printed("Rate", "FBLike", "ShareApp");
		Assert.Contains("open: market://details?id=com.example.holes", printed);
		Assert.Contains("open: fb://profile/FACEBOOK_PAGE_ID", printed);
		Assert.Contains("open: https://facebook.com/FACEBOOK_PAGE_ID", printed);
		Assert.Contains("I scored 1 points in #Holes", printed);
	}

	[Fact]
	public void PlatformColoursBlendInTenths() {
		// Each read of platformColor steps a blend, so c[i] should equal c[0] plus i steps of
		// (c[1] - c[0]). For example, with red 0.2 then 0.25, c[5] should have red 0.45.
		Color[] c = Enumerable.Range(0, 11).Select(i => Colors.Instance.platformColor).ToArray();
		foreach(Func<Color, float> channel in new Func<Color, float>[] { k => k.r, k => k.g, k => k.b })
			for(int i = 1; i <= 10; i++)
				// The old target starts the next blend, unless both were one colour.
				if(i < 10 || !c[1].Equals(c[0]))
					Assert.Equal(channel(c[0]) + i * (channel(c[1]) - channel(c[0])), channel(c[i]), 3);
		// After ten steps the blend reaches its target, which is one of the palette colours.
		Assert.Contains(c[10], Colors.Instance.platformColors);
	}

	[Fact]
	public void RandomMoveShiftsAPlatformOverFiveSeconds() {
		Do("Play");
		Platform platform = Next;
		Vector3 start = platform.transform.position;
		// The move adds (1, 0, -2): half of it is done at 2.5 s and all of it by 5.1 s.
		platform.RandomMove(new Vector3(1, 0, -2));
		Do("wait 2.5");
		Assert.Equal(start.x + .5f, platform.transform.position.x, 3);
		Do("wait 2.6");
		Assert.Equal(start.x + 1, platform.transform.position.x, 3);
		Assert.Equal(start.z - 2, platform.transform.position.z, 3);
	}

	[Fact]
	public void ProgressSurvivesARestart() {
		GamePlay.Instance.diamonds = 250;
		// The first tap buys pattern cell 7 for 200, leaving 50; the second selects it.
		Do("DiamondsMenu", "cell 7", "cell 7", "BackFromDiamondsMenu", "Play");
		Pass();
		Pass(3f);
		Restart();
		GamePlay game = GamePlay.Instance;
		Assert.Equal((1, 50, 7, 7), (game.scoreBest, game.diamonds, game.pattern, game.patternUnlocked.Single()));
		Assert.Same(Tile.Instance.patterns[5].texture, Tile.Instance.meshRenderer.material.mainTexture);
	}
}
