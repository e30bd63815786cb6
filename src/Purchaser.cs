/*
 * Buys or restores the single no-ads product through Store; only when Store answers yes does
 * GamePlay drop the ads.
 */
using UnityEngine;

public class Purchaser : MonoBehaviour {

	public static Purchaser Instance;

	public static string kProductIDNoAds = "noads";

	void Awake() {
		Instance = this;
	}

	public void BuyNoAds() {
		if(Store.Buy(kProductIDNoAds))
			GamePlay.Instance.SetNoAds();
	}

	public void RestorePurchases() {
		if(Store.Restore(kProductIDNoAds))
			GamePlay.Instance.SetNoAds();
	}
}
