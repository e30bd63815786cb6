using UnityEngine;

public class Tile : MonoBehaviour {

	public static Tile Instance;

	public GameObject shadow;
	public MeshRenderer meshRenderer;
	public Sprite[] patterns;

	public float tileSizeX;
	public float tileSizeZ;
	public bool canDrag = true;

	Vector3 startPosition;
	Vector3 startScale;
	Color startColor;
	Texture startTexture;

	/// <summary>
	/// The finger is followed on the plane at the tile's height.
	/// </summary>
	Plane plane = new Plane(Vector3.up, Vector3.up * 3.5f);
	Vector3 lastPoint;
	bool touching;

	void Awake() {
		Instance = this;
		startPosition = transform.position;
		startScale = transform.localScale;
		startColor = meshRenderer.material.color;
		startTexture = meshRenderer.material.mainTexture;
		Reset();
	}

	void Start() {
		UpdateTexture();
	}

	void Update() {
		if(!Input.GetMouseButton(0)) {
			touching = false;
			return;
		}
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		float distance;
		plane.Raycast(ray, out distance);
		Vector3 point = ray.GetPoint(distance);
		// Moves by as much as the finger moved since the last frame, so a new touch makes no jump.
		if(touching && canDrag && GamePlay.Instance.gameStarted)
			transform.position += point - lastPoint;
		lastPoint = point;
		touching = true;
	}

	public void ShowShadow() {
		shadow.SetActive(true);
	}

	public void HideShadow() {
		shadow.SetActive(false);
	}

	public void AllowDrag() {
		canDrag = true;
	}

	/// <summary>
	/// Keeps the part that lay over the hole. The hole's edge stands at platformPosition + offset
	/// + half the size, so the kept part is centred halfway between the tile's centre and
	/// platformPosition + offset: tile 2 at x 0.6, hole at 0, offset 0.1 leaves 1.5 at 0.35.
	/// </summary>
	public void Split(float diffX, float diffZ, Vector3 platformPosition, Vector3 offset) {
		Vector3 position = transform.position;
		if(diffX > 0) {
			tileSizeX -= diffX;
			position.x = (position.x + platformPosition.x + offset.x) / 2f;
		}
		if(diffZ > 0) {
			tileSizeZ -= diffZ;
			position.z = (position.z + platformPosition.z + offset.z) / 2f;
		}
		transform.position = position;
		transform.localScale = new Vector3(tileSizeX, startScale.y, tileSizeZ);
	}

	public void EndGameColorize() {
		meshRenderer.material.color = Colors.Instance.tileColor;
	}

	public void Reset() {
		transform.position = startPosition;
		transform.localScale = startScale;
		tileSizeX = startScale.x;
		tileSizeZ = startScale.z;
		meshRenderer.material.color = startColor;
		canDrag = true;
	}

	/// <summary>
	/// Pattern 0 is the plain tile, 1 its own texture, and N from 2 on patterns[N - 2].
	/// </summary>
	public void UpdateTexture() {
		int pattern = GamePlay.Instance.pattern;
		if(pattern >= 2)
			meshRenderer.material.mainTexture = patterns[pattern - 2].texture;
		else
			meshRenderer.material.mainTexture = pattern == 1 ? startTexture : null;
	}
}
