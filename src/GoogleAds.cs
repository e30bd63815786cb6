using UnityEngine;

/// <summary>
/// The ad network is not here: the banner is a placeholder object of the scene.
/// </summary>
public class GoogleAds : MonoBehaviour {

	public static GoogleAds Instance;

	public GameObject banner;

	void Awake() {
		Instance = this;
	}

	void Start() {
		banner.SetActive(!GamePlay.Instance.noads);
	}

	public void HideBanner() {
		banner.SetActive(false);
	}
}
