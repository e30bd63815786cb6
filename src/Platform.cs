/*
 * Runs a single rising platform that the player's tile must land on. Start gives it its own
 * material faded in from transparent and pushes selected mesh vertices out to the tile size plus
 * GamePlay's offset. Update lifts it each frame while the game runs. In one height band it checks
 * the tile once and locks dragging, it unlocks dragging a little higher, and near the top it fades
 * out and asks Platform_Base for the next platform. CheckTile either ends the game or scores,
 * spawns Rubble pieces for the overhang and tells Tile to split.
 */
using UnityEngine;
using DG.Tweening;

public class Platform : MonoBehaviour {
	
	public MeshFilter meshFilter;
	public MeshRenderer meshRenderer;
	public ParticleSystem particlesEnd;
	public GameObject rubblePrefab;

	bool affectingTile = false;

	Color currentColor;
	Mesh mesh;

	void Start () {
		// Copies the material so the fade tweens affect only this platform and not the shared
		// asset.
		meshRenderer.material = new Material(meshRenderer.material);
		currentColor = Colors.Instance.platformColor;
		Color _temp = currentColor;
		_temp.a = 0f;
		meshRenderer.material.color = _temp;
		meshRenderer.material.DOFade(1f, 0.5f);

		// separe 2 roh blocks
		mesh = meshFilter.mesh;
		Vector3[] vertices = mesh.vertices;
		Vector3[] normals = mesh.normals;

		// Each list selects vertices to place on one face: +x, -x, +z or -z, each set to half the
		// tile size plus the offset.
		int [] xPlus = new int [] { 2, 5, 25, 30, 32, 33, 34, 35, 38, 39, 40, 41 };
		int [] xMinus = new int [] { 4, 7, 26, 28, 36, 37, 42, 43, 44, 45, 46, 47 };
		int [] zPlus = new int [] { 5, 7, 25, 26, 32, 33, 36, 37, 38, 39, 46, 47 };
		int [] zMinus = new int [] { 2, 4, 28, 30, 34, 35, 40, 41, 42, 43, 44, 45 };

		foreach(int each in xPlus) {
			vertices[each].x = Tile.Instance.tileSizeX/2f + GamePlay.Instance.platformOffset;
		}
		foreach(int each in xMinus) {
			vertices[each].x = -Tile.Instance.tileSizeX/2f - GamePlay.Instance.platformOffset;
		}
		foreach(int each in zPlus) {
			vertices[each].z = Tile.Instance.tileSizeZ/2f + GamePlay.Instance.platformOffset;
		}
		foreach(int each in zMinus) {
			vertices[each].z = -Tile.Instance.tileSizeZ/2f - GamePlay.Instance.platformOffset;
		}
		mesh.vertices = vertices;

	}

	void Update () {
		if(!GamePlay.Instance.gameStarted)
			return;
		// Speed is scaled by deltaTime and a factor of 50, so the rise per frame doesn't depend on
		// frame rate.
		transform.Translate(Vector3.up * GamePlay.Instance.speed * Time.deltaTime * 50f);

		// The affectingTile flag keeps CheckTile to a single run while the platform passes through
		// 3.25 to 4.
		if(transform.localPosition.y >= 3.25f && transform.localPosition.y <= 4f) {
			if(!affectingTile)
				CheckTile();
			Tile.Instance.canDrag = false;
			affectingTile = true;
		}
		else if(!Tile.Instance.canDrag && transform.localPosition.y >= 4.75f) {
			Tile.Instance.AllowDrag();
		}
		else if(affectingTile && transform.localPosition.y >= 5f) {
			affectingTile = false;
			FadeOut();
			Platform_Base.Instance.GeneratePlatform();
		}
		
	}

	void CheckTile() {

		Vector3 platformPosition = transform.position;
		Vector3 tilePosition = Tile.Instance.transform.position;
		// Overhang on each axis is the centre distance minus the offset. For example, with
		// tileSizeX 4, offset 0.5 and a distance of 1.5, diffX is 1.
		float diffX = Mathf.Abs(tilePosition.x - platformPosition.x) - GamePlay.Instance.platformOffset;
		float diffZ = Mathf.Abs(tilePosition.z - platformPosition.z) - GamePlay.Instance.platformOffset;
		// A miss happens when an overhang is larger than the tile size on that axis (4 - 1 = 3 is
		// not below 0, so the example counts as a hit).
		if(Tile.Instance.tileSizeX - diffX < 0 || Tile.Instance.tileSizeZ - diffZ < 0) {
			particlesEnd.gameObject.transform.position = tilePosition;
			Vector3 pos = particlesEnd.gameObject.transform.localPosition;
			pos.y = 8f;
			particlesEnd.gameObject.transform.localPosition = pos;
			particlesEnd.gameObject.SetActive(true);
			// Advances the effect two seconds, including child systems and without restarting, so
			// it appears already under way when Play starts.
			particlesEnd.Simulate(2f, true, false);
			particlesEnd.Play();
			GamePlay.Instance.EndGame();
		} else {
			GamePlay.Instance.score += 1;
			float dirX = 0f;
			float dirZ = 0f;
			if(diffX > 0) {
				// dirX is +1 when the tile lies at higher x than the platform. In the example the
				// rubble is 1 wide and sits at 1.5 + (4 - 1) / 2 = 3 from the platform.
				dirX = tilePosition.x - platformPosition.x > 0 ? 1f : -1f;
				CreateRubble(new Vector3(diffX, 10f, Tile.Instance.tileSizeZ), new Vector3(tilePosition.x - platformPosition.x + dirX*(Tile.Instance.tileSizeX - diffX)/2f, 7.25f, tilePosition.z - platformPosition.z));
			}
			if(diffZ > 0) {
				dirZ = tilePosition.z - platformPosition.z > 0 ? 1f : -1f;
				CreateRubble(new Vector3(Tile.Instance.tileSizeX, 10f, diffZ), new Vector3(tilePosition.x - platformPosition.x, 7.25f, tilePosition.z - platformPosition.z + dirZ*(Tile.Instance.tileSizeZ - diffZ)/2f));
			}
			// The offset vector is zero on any axis with no overhang because dirX or dirZ stays 0.
			Tile.Instance.Split(diffX, diffZ, platformPosition, new Vector3(dirX*GamePlay.Instance.platformOffset, 0f, dirZ*GamePlay.Instance.platformOffset));
		}
	}

	public void RandomMove(Vector3 toPos) {
		transform.DOBlendableLocalMoveBy(toPos, 5f);
	}

	void CreateRubble(Vector3 scale, Vector3 position) {
		GameObject go = Instantiate(rubblePrefab);
		// Parenting makes the rubble rise with the platform, and its position is given relative to
		// the platform.
		go.transform.parent = transform;
		go.transform.localScale = scale;
		go.transform.localPosition = position;
		go.GetComponent<Rubble>().DoAction(currentColor);
	}

	void FadeOut() {
		// Clears the mesh once fully transparent; the object itself is destroyed after 3 seconds,
		// which leaves time for the one-second fade.
		meshRenderer.material.DOFade(0f, 1f).OnComplete(() => {meshFilter.mesh = null;});
		Destroy(gameObject, 3f);
	}

	/// <summary>
	/// Frees the mesh copy saved in Start (the filter's reference is cleared by FadeOut) and the
	/// per-platform material.
	/// </summary>
	void OnDestroy() {
		Destroy(mesh);
		Destroy(meshRenderer.material);
	}
}
