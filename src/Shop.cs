/*
 * Runs the pattern shop panel: it shows how many patterns are unlocked and hides the restore
 * button each time the panel opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour {

	public static Shop Instance;

	public GameObject restoreButton;
	public Text patternLabel;
	public ShopCell[] cells;

	void Awake() {
		Instance = this;
	}

	void OnEnable() {
		UpdateLabel();
		restoreButton.SetActive(false);
	}

	public void UpdateLabel() {
		// The +1 counts an extra pattern beyond those in the unlocked list.
		patternLabel.text = (GamePlay.Instance.patternUnlocked.Count + 1).ToString() + "/39";
	}
	
}
