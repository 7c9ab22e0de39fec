/*
 * Fills a loadout submenu with every grenade in Globals.GRENADES, locking those not owned, and
 * reacts to selections. An owned grenade gets its HUD representation instantiated into the detail
 * panel, and a locked one opens the purchase dialog. purchaseItem carries the chosen name from
 * PurchaseItem through PurchaseHandler to PurchaseComplete, which unlocks and reselects the
 * button.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadoutGrenadeMenu : MonoBehaviour {
	public LoadoutMenu loadoutMenu;
	public LoadoutSubMenu itemMenu;
	
	public LoadoutGrenadeDetail itemDetail;
	public LoadoutSelectDelegate selectDelegate;
	public GameObject noneDisplayPrefab;

	protected List<Grenade> items;
	protected string purchaseItem;
	
	void Start () {
		items = new List<Grenade>();
		// Names, values and locks are parallel lists: entry i of each describes the same grenade.
		List<string> names = new List<string>();
		List<string> values = new List<string>();
		List<bool> locks = new List<bool>();

		foreach (string name in Globals.GRENADES) {
			GameObject prefab = ObjectPool.instance.GetObjectPrefab(name);
			Grenade item = prefab.GetComponent<Grenade>();
			
			items.Add(item);
			names.Add(item.displayName);
			values.Add(name);
			
			locks.Add(!GameDataManager.instance.IsItemOwned(name));
		}
		
		itemMenu.SetValues(names.ToArray(), values.ToArray(), locks.ToArray());
		itemMenu.itemSelectedDelegate = ItemSelectedHandler;
		itemMenu.SelectItem(0);
	}
	
	public void SetItem(string item) {
		// Names that are not owned are ignored, so the current selection stays.
		if (GameDataManager.instance.IsItemOwned(item))
			itemMenu.SelectItem(item);
	}
	
	public void ItemSelectedHandler(LoadoutSubmenuButton newItem) {
		// An empty value shows the none placeholder with a blank description.
		if (newItem.buttonValue != string.Empty) {
			if (newItem.locked) {
				PurchaseItem(newItem.buttonValue);
			}
			else {
				GameObject prefab = ObjectPool.instance.GetObjectPrefab(itemMenu.selectedItem.buttonValue);
				Grenade item = prefab.GetComponent<Grenade>();
				// The new instance goes to the detail panel, which destroys it when the next
				// selection replaces it.
				GameObject representation = Instantiate(item.HUDRepresentationPrefab.gameObject) as GameObject;
				
				itemDetail.SetValues(item, representation, item.description);
			}
		}
		else {
			GameObject representation = Instantiate(noneDisplayPrefab.gameObject) as GameObject;
			
			itemDetail.SetValues(null, representation, string.Empty);
		}
		
		if (selectDelegate != null)
			selectDelegate();
	}
	
	public void PurchaseItem(string itemName) {
		purchaseItem = itemName;
		
		LoadoutPurchaseMenu.instance.SetGrenade(itemName, new NoticeWindowDecisionHandler(PurchaseHandler));
	}
	
	public void PurchaseHandler(bool confirmed) {
		if (confirmed) {
			// Set before AttemptPurchase so the callback is already in place when the purchase
			// reports completion.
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
