/*
 * A purchasable item whose unlock flag is stored in PlayerPrefs under the subclass suffix followed
 * by the id. Init reads the flag, and Purchase deducts the price from the saved money and stores
 * the flag as 1.
 */
using UnityEngine;

public abstract class ItemInfo : MonoBehaviour {
	public string id;
	public int price;
	public bool isUnlocked;
	
	public virtual void Init() {
		// An item marked unlocked in the Inspector stays unlocked without reading prefs.
		if (isUnlocked) {
			return;
		}
		int isUnlockedInt = PlayerPrefs.GetInt(ItemPrefsSuffix() + id, 0);
		this.isUnlocked = isUnlockedInt == 1 ? true : false;
	}

	public abstract string ItemPrefsSuffix();

	public bool Purchase() {
		int money = PrefsHelper.GetMoney();
		// Buying is refused only when the price exceeds the money, so an exact balance is enough
		// and leaves 0.
		if (price > money) {
			return false;
		}
		PlayerPrefs.SetInt(ItemPrefsSuffix() + id, 1);
		PrefsHelper.SetMoney(money - price);
		this.isUnlocked = true;

		return true;
	}
}
