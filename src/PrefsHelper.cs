using UnityEngine;

public static class PrefsHelper {

	private const string PREFS_MONEY = "prefs_money";

	public static int GetMoney() {
		return GetInt(PREFS_MONEY, 0);
	}

	public static void SetMoney(int money) {
		SetInt(PREFS_MONEY, money);
	}

	public static void AddMoney(int amount) {
		SetMoney(GetMoney() + amount);
	}

	public static int GetInt(string key, int defaultValue) {
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}
}
