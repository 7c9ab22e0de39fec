/*
 * Fills a loadout submenu with a NONE entry followed by every item in Globals.HEAD_ITEMS, locking
 * unowned items, and shows the selected helmet in the detail panel. Locked selections go through a
 * purchase dialog that shows the item's protection and mobility. purchaseItem carries the name
 * from PurchaseItem to PurchaseComplete, which unlocks and reselects the button.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadoutHelmetMenu : MonoBehaviour {
	public LoadoutMenu loadoutMenu;
	public LoadoutSubMenu itemMenu;
	public LoadoutItemDetail itemDetail;
	public LoadoutSelectDelegate selectDelegate;
	
	public GameObject noneDisplayPrefab;
	
	protected List<CharacterItem> items;
	protected string purchaseItem;
	
	void Start () {
		items = new List<CharacterItem>();
		List<string> names = new List<string>();
		List<string> values = new List<string>();
		List<bool> locks = new List<bool>();
		
		// add no helmet option
		names.Add("NONE");
		// The empty value marks the no-helmet entry at menu index 0. HEAD_ITEMS entry i therefore
		// sits at menu index i+1, and the initial SelectItem(0) targets the NONE entry.
		values.Add(string.Empty);
		locks.Add(false);
		
		foreach (string name in Globals.HEAD_ITEMS) {
			GameObject prefab = ObjectPool.instance.GetObjectPrefab(name);
			CharacterItem item = prefab.GetComponent<CharacterItem>();
			
			items.Add(item);
			names.Add(item.displayName);
			values.Add(name);
			
			// A lock is set only for items that are not owned; NONE is never locked.
			locks.Add(!GameDataManager.instance.IsItemOwned(name));
		}
		
		itemMenu.SetValues(names.ToArray(), values.ToArray(), locks.ToArray());
		itemMenu.itemSelectedDelegate = ItemSelectedHandler;
		itemMenu.SelectItem(0);
	}
	
	public void SetItem(string item) {
		if (GameDataManager.instance.IsItemOwned(item))
			itemMenu.SelectItem(item);
	}
	
	public void ItemSelectedHandler(LoadoutSubmenuButton newItem) {
		if (newItem.buttonValue != string.Empty) {
			if (newItem.locked) {
				PurchaseItem(newItem.buttonValue);
			}
			else {
				GameObject prefab = ObjectPool.instance.GetObjectPrefab(itemMenu.selectedItem.buttonValue);
				CharacterItem item = prefab.GetComponent<CharacterItem>();
				// The prefab itself is cloned as the preview; the detail panel takes it and
				// destroys it on the next selection.
				GameObject representation = Instantiate(item.gameObject) as GameObject;
				
				itemDetail.SetValues(item, representation, item.displayProtectionValue, item.displayMobilityValue, item.description);
			}
		}
		else {
			GameObject representation = Instantiate(noneDisplayPrefab.gameObject) as GameObject;
			
			// With no helmet, both bars are set to .5 and the description is blank.
			itemDetail.SetValues(null, representation, .5f, .5f, string.Empty);
		}
		
		if (selectDelegate != null)
			selectDelegate();
	}
	
	public void PurchaseItem(string itemName) {
		purchaseItem = itemName;
		
		// get item protection and mobility
		GameObject prefab = ObjectPool.instance.GetObjectPrefab(itemName);
		CharacterItem item = prefab.GetComponent<CharacterItem>();
		
		LoadoutPurchaseMenu.instance.SetItem(itemName, item.displayProtectionValue, item.displayMobilityValue, new NoticeWindowDecisionHandler(PurchaseHandler));
	}
	
	public void PurchaseHandler(bool confirmed) {
		if (confirmed) {
			loadoutMenu.productPurchaseCompleteDelegate = new LoadoutSelectDelegate(PurchaseComplete);
			loadoutMenu.AttemptPurchase(purchaseItem);
		}
	}
	
	public void PurchaseComplete() {
		LoadoutSubmenuButton button = itemMenu.GetItem(purchaseItem);
		button.SetLocked(false);
		itemMenu.SelectItem(purchaseItem);
	}
	
	public string GetSelected() {
		return itemMenu.selectedItem.buttonValue;
	}
}
