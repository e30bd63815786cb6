// Stand-ins for what a phone and its stores offer: NativeShare (the share sheet prints what would be
// shared), ZPlayerPrefs (third-party protected prefs, kept here in PlayerPrefs with no encryption)
// and the app store's billing (Store: no payment can be made here, so it answers unpaid; only a
// test's own call sets paid).
using System;
using UnityEngine;

public static class NativeShare {
	public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText) {
		Console.WriteLine("share: " + body + " " + url);
	}
}

public static class ZPlayerPrefs {
	public static void Initialize(string password, string salt) { }
	public static int GetInt(string key, int defaultValue, bool isDecrypt) => PlayerPrefs.GetInt(key, defaultValue);
	public static string GetString(string key, string defaultValue) => PlayerPrefs.GetString(key, defaultValue);
	public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
	public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
	public static void Save() => PlayerPrefs.Save();
}

public static class Store {
	public static bool paid;

	public static bool Buy(string product) => Answer("buy " + product);
	public static bool Restore(string product) => Answer("restore " + product);

	static bool Answer(string request) {
		Console.WriteLine("store: " + request + (paid ? ": paid" : ": not paid"));
		return paid;
	}
}
