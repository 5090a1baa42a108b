// Plain stand-in for the native ad bridge: it shows no ads, and answers a game break at once as
// the ad's close would.
using UnityEngine;

public static class NativeHandler {
	static GameObject gameObject;

	public static void EnableTestMode(GameObject gameObject) {
		NativeHandler.gameObject = gameObject;
	}

	public static void OnGameBreak() {
		gameObject.SendMessage("OnGameBreakCallback");
	}

	public static void OnMenuBreak() {
	}
}
