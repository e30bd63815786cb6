/*
 * One pattern button in the shop. It works out on enable whether its pattern is available, then
 * handles selection, or an unlock for 200 diamonds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCell : MonoBehaviour {

	public int index;
	public GameObject selected;
	public Image texture;
	public bool isUnlocked;

	void OnEnable() {
		// Indices 0 and 1 are always available and keep their own sprite; higher indices use the
		// Tile patterns array offset by 2.
		if(index < 2) {
			isUnlocked = true;
		} else {
			isUnlocked = GamePlay.Instance.patternUnlocked.Contains(index);
		}

		if(isUnlocked) {
			selected.SetActive(GamePlay.Instance.pattern == index);
			if(index > 1)
				texture.sprite = Tile.Instance.patterns[index - 2];
		}
	}
	
	public void UpdateSelected (bool showSelect, bool isUnlocked) {
		selected.SetActive(showSelect);
	}

	public void Select() {
		SoundBase.PlayOneShot(SoundBase.Instance.click);
		if(!isUnlocked) {
			// A locked cell is unlocked when there are 200 diamonds, but it is not selected in the
			// same tap; with fewer diamonds the tap does nothing.
			if(GamePlay.Instance.diamonds >= 200) {
				Unlock();
			}
			return;
		}

		// Finds the current cell by pattern index, so the order of cells in the shop must match
		// the index values.
		Shop.Instance.cells[GamePlay.Instance.pattern].Unselect();
		GamePlay.Instance.SetPattern(index);
		Tile.Instance.UpdateTexture();
		selected.SetActive(true);
	}

	public void Unselect() {
		selected.SetActive(false);
	}

	void Unlock() {
		isUnlocked = true;
		// Paid before the pattern is recorded, and the label is refreshed afterwards to show the
		// new count.
		GamePlay.Instance.SpendDiamonds(200, 1f);
		GamePlay.Instance.UnlockPattern(index);
		texture.sprite = Tile.Instance.patterns[index - 2];
		Shop.Instance.UpdateLabel();
	}
}
