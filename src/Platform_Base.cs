/*
 * Spawns platforms at random spots in view, placed on a horizontal plane at height 3.5 where the
 * tile sits, and starts them below it so Platform can raise them. Platform calls GeneratePlatform
 * each time an old platform leaves, so there is a chain of one platform after another. Every fifth
 * point scored, a diamond is added as a child of the new platform.
 */
using UnityEngine;

public class Platform_Base : MonoBehaviour {

	public static Platform_Base Instance;
	public GameObject platformPrefab;
	public GameObject diamondPrefab;

	float distance = 0;
	Ray ray;
	Plane plane = new Plane(Vector3.up, Vector3.up * 3.5f);

	void Awake() {
		Instance = this;
	}

	public void GeneratePlatform() {
		Vector3 temp = GetRandomPosition();
		GameObject go = Instantiate(platformPrefab);
		go.transform.parent = transform;
		float xPos = temp.x;
		float zPos = temp.z;
		// The very first game (score and best score both 0) starts the platform lower, giving a
		// longer rise.
		float yPos = Random.Range(-6.5f, -5f);
		if(GamePlay.Instance.score == 0 && GamePlay.Instance.scoreBest == 0)
			yPos = -8f;
		go.transform.position = new Vector3(xPos, yPos, zPos);
		
		// Score 0 is excluded, so diamonds appear on scores 5, 10, 15 and so on.
		if(GamePlay.Instance.score > 0 && GamePlay.Instance.score % 5 == 0) {
			GameObject diamondGO = Instantiate(diamondPrefab);
			// Parented to the platform, the diamond rises with it; it is given its own random spot
			// on the plane and raised 4.5 above the platform's start.
			diamondGO.transform.parent = go.transform;
			Vector3 tempPos = GetRandomPosition();
			diamondGO.transform.position = new Vector3(tempPos.x, yPos + 4.5f, tempPos.z);
		}
	}

	public Vector3 GetRandomPosition() {
		Vector3 tileViewportCorner = Camera.main.WorldToViewportPoint(new Vector3(Tile.Instance.tileSizeX/2f + GamePlay.Instance.platformOffset, 3.5f, Tile.Instance.tileSizeZ/2f + GamePlay.Instance.platformOffset));
		// The tile corner's viewport offset from centre becomes a margin on both sides. A corner
		// at x 0.7 gives a range of 0.2 to 0.8.
		float x = Random.Range(tileViewportCorner.x - .5f, 1 - (tileViewportCorner.x - .5f));
        // The y range gets 0.2 more margin at the bottom and 0.15 more at the top. A corner at
        // 0.65 gives 0.35 to 0.7.
        float y = Random.Range((tileViewportCorner.y - .5f) + .2f, 1 - (tileViewportCorner.y - .5f) - .15f);
        ray = Camera.main.ViewportPointToRay( new Vector3(x, y, 0) );
        // The hit point lies on the y = 3.5 plane, so the returned position always has y 3.5.
        plane.Raycast( ray, out distance );
        return ray.GetPoint( distance );
    }

    void DebugDrawColoredRectangle(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4) {
        Debug.DrawLine(p1, p2, Color.red);
        Debug.DrawLine(p2, p3, Color.red);
        Debug.DrawLine(p3, p4, Color.red);
        Debug.DrawLine(p4, p1, Color.red);
    }

}
