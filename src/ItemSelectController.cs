/*
 * Item shop screen: the children of itemsHolder are the items, cycled one at a time with
 * wraparound. Each shown item's lock state drives the lockpad and the Buy/Next buttons. Buying
 * goes through ItemInfo.Purchase and reports the outcome in a dialog with subclass text. Escape
 * closes that dialog or goes back one scene, except while loading. Next shows a loading dialog and
 * loads a scene after half a second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public abstract class ItemSelectController: MonoBehaviour {
	
	public bool testClearMoney;
	public bool testAddMoney;

	public Transform itemsHolder;
	GameObject[] items;

	public Text lblCost;
	public Text lblMoney;
	
	public Text lblPurchaseMessage;

	public GameObject imgLockpad;
	public GameObject btnBuy;
	public GameObject btnNext;
	
	public GameObject dialogPurchase;
	public GameObject dialogLoading;

	int selectedItemIndex = 0;
	ItemInfo selectedItem;

	public abstract void OnItemSelected(int itemIndex);
	public abstract string PurchaseSuccessMessage();
	public abstract string PurchaseFailedMessage();

	public ItemInfo GetSelectedItemInfo() {
		return selectedItem;
	}

	void Start() {
		if (testClearMoney) {
			// Test flags: the first wipes all saved prefs, the second adds 10000 money on every
			// start.
			PlayerPrefs.DeleteAll();
		}
		if (testAddMoney) {
			PrefsHelper.AddMoney(10000);
		}
		// Resets the counter GameController uses to alternate game-over breaks.
		GameController.GAME_OVER_COUNT = 0;

		dialogLoading.SetActive(false);
		dialogPurchase.SetActive(false);

		GetItems();
		
		selectedItemIndex = 0;
		ShowCurrentItem();

		UpdateMoneyLabel();

		NativeHandler.OnMenuBreak();
	}
	
	void GetItems() {
		items = new GameObject[itemsHolder.childCount];
		for (int i = 0; i < itemsHolder.childCount; i++) {
			items[i] = itemsHolder.GetChild(i).gameObject;
		}
	}

	public void OnNextItemClicked() {
		selectedItemIndex = (selectedItemIndex + 1) % items.Length;

		HideAllItems();
		ShowCurrentItem();
	}
	
	public void OnPreviousItemClicked() {
		// Wraps backward: from index 0 it sets the length, so (length − 1) % length selects the
		// last item. From any other index it subtracts one.
		selectedItemIndex = selectedItemIndex - 1 == -1 ? items.Length : selectedItemIndex;
		selectedItemIndex = (selectedItemIndex - 1) % items.Length;
		
		HideAllItems();
		ShowCurrentItem();
	}

	protected void ShowCurrentItem() {
		selectedItem = items[selectedItemIndex].GetComponent<ItemInfo>();
		selectedItem.Init();

		lblCost.text = "Cost: " + selectedItem.price;

		if (selectedItem.isUnlocked) {
			imgLockpad.SetActive(false);
			btnBuy.SetActive(false);
			btnNext.SetActive(true);
		} else {
			imgLockpad.SetActive(true);
			btnBuy.SetActive(true);
			btnNext.SetActive(false);
		}
		
		items[selectedItemIndex].SetActive(true);
		// The bool overload lets subclasses react to the lock state, and the int overload to the
		// chosen index.
		OnItemSelected(selectedItem.isUnlocked);
		OnItemSelected(selectedItemIndex);
	}
	
	public virtual void OnItemSelected(bool isUnlocked) {
	}

	void HideAllItems() {
		for (int i = 0; i < items.Length; i++) {
			items[i].SetActive(false);
		}
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape is ignored while a scene load is pending, closes the purchase dialog if it is
			// open, and otherwise goes back.
			if (dialogLoading.activeSelf) {
				return;
			}
			if (dialogPurchase.activeSelf) {
				OnOkClicked();
			}
			else {
				OnBackClicked();
			}
		}
	}

	public void OnOkClicked() {
		dialogPurchase.SetActive(false);
	}

	public void OnBuyClicked() {
		PurchaseItem();
	}
	 
	public virtual void OnNextClicked() {
		LoadNextLevel(2);
	}
	
	public void OnBackClicked() {
		// Loads the scene whose build index is one lower than the current one.
		Application.LoadLevel(Application.loadedLevel - 1);
	}

	public void PurchaseItem() {
		var itemInfo = items[selectedItemIndex].GetComponent<ItemInfo>();
		bool purchaseResult = itemInfo.Purchase();
		
		if (purchaseResult) {
			UpdateMoneyLabel();
			imgLockpad.SetActive(false);
			
			lblPurchaseMessage.text = PurchaseSuccessMessage();
			btnBuy.SetActive(false);
			btnNext.SetActive(true);
		} else {
			// On failure the lock and the Buy button stay as they were, and only the message
			// changes.
			imgLockpad.SetActive(true);
			lblPurchaseMessage.text = PurchaseFailedMessage();
		}

		dialogPurchase.SetActive(true);
	}

	public void UpdateMoneyLabel() {
		lblMoney.text = "$" + PrefsHelper.GetMoney();
	}

	public void LoadNextLevel(int which)
	{
		dialogLoading.gameObject.SetActive(true);
		
		StartCoroutine(LoadLevelDelayed(which));
	}

	/// <summary>
	/// The half-second wait uses scaled time, so it only ends while Time.timeScale is above 0.
	/// </summary>
	IEnumerator LoadLevelDelayed(int which) {
		yield return new WaitForSeconds(0.5f);
		
		Application.LoadLevel(which);
	}
}
