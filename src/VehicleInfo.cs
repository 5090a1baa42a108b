using UnityEngine;

public class VehicleInfo : ItemInfo {

	public static int INIT_WEAPON_LEVEL = 2;

	public enum Upgrades { NITRO, WEAPON }

	public override string ItemPrefsSuffix() {
		return "prefs_vehicle_";
	}

	public int GetUpgradeLevel(Upgrades upgrade) {
		return PlayerPrefs.GetInt(ItemPrefsSuffix() + id + upgrade, 0);
	}

	public void ApplyUpgrades(CarController carController) {
		carController.SetNitroLevel(0.5f + 0.25f * GetUpgradeLevel(Upgrades.NITRO));
	}
}
