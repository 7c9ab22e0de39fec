/*
 * Runs the gun part of the loadout menu: one list of guns and one of addons, each entry locked
 * unless the data server lists it as owned. GunNames is virtual, so a subclass can supply another
 * gun list and keep the rest. Choosing a locked entry remembers the item and its list and opens
 * the shared purchase prompt. A confirmed prompt goes through loadoutMenu.AttemptPurchase, whose
 * completion unlocks and selects the item. GetSelected turns the current choice into GunParams.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main weapon loadout list with an addon list (NONE first); locked entries open a purchase prompt.
/// </summary>
public class LoadoutPrimaryMenu : MonoBehaviour
{
	public LoadoutMenu loadoutMenu;
	public LoadoutSubMenu itemMenu;
	public LoadoutSubMenu addonMenu;
	public LoadoutGunDetail itemDetail;
	public LoadoutSelectDelegate selectDelegate;

	protected string purchaseItem;
	protected LoadoutSubMenu purchaseMenu;

	protected virtual string[] GunNames ()
	{
		return Globals.MAIN_WEAPONS;
	}

	void Start ()
	{
		// The gun list has no preset entries, so index 0 is the first name GunNames returns.
		Fill(itemMenu, new List<string>(), new List<string>(), GunNames());
		List<string> addonNames = new List<string>();
		addonNames.Add("NONE");
		List<string> addonValues = new List<string>();
		// NONE carries the value "", which GetSelected and SetGunParams read as no addon; Fill
		// gives it a false lock, so it is never locked.
		addonValues.Add(string.Empty);
		Fill(addonMenu, addonNames, addonValues, Globals.WEAPON_ADDONS);

		// The handlers are attached before the first SelectItem calls below.
		itemMenu.itemSelectedDelegate = ItemSelectedHandler;
		addonMenu.itemSelectedDelegate = AddonSelectedHandler;
		itemMenu.SelectItem(0);
		addonMenu.SelectItem(0);
	}

	void Fill (LoadoutSubMenu menu, List<string> names, List<string> values, string[] prefabNames)
	{
		// Locks stay index-aligned with values: one false per preset value, then one per prefab by
		// ownership.
		List<bool> locks = new List<bool>();
		foreach (string value in values)
			locks.Add(false);
		foreach (string prefabName in prefabNames)
		{
			Gun gun = ObjectPool.instance.GetObjectPrefab(prefabName).GetComponent<Gun>();
			// A prefab without a Gun component, such as an addon, falls back to its upper-cased
			// prefab name.
			names.Add(gun != null ? gun.displayName : prefabName.ToUpper());
			values.Add(prefabName);
			locks.Add(!GameDataManager.instance.IsItemOwned(prefabName));
		}
		menu.SetValues(names.ToArray(), values.ToArray(), locks.ToArray());
	}

	public void SetGunParams (GunParams gunParams)
	{
		// An unowned gun or addon is not selected, so that list keeps its current selection; an
		// empty addon selects NONE.
		if (GameDataManager.instance.IsItemOwned(gunParams.gun))
			itemMenu.SelectItem(gunParams.gun);
		string addon = (gunParams.addons != null && gunParams.addons.Length > 0) ? gunParams.addons[0] : string.Empty;
		if (addon == string.Empty || GameDataManager.instance.IsItemOwned(addon))
			addonMenu.SelectItem(addon);
	}

	public void ItemSelectedHandler (LoadoutSubmenuButton newItem)
	{
		if (newItem.locked)
		{
			PurchaseItem(itemMenu, newItem.buttonValue);
		}
		else
		{
			Gun gun = ObjectPool.instance.GetObjectPrefab(newItem.buttonValue).GetComponent<Gun>();
			// A fresh copy of the prefab is made on each selection to serve as the preview in the
			// detail panel.
			GameObject representation = Instantiate(gun.gameObject) as GameObject;
			itemDetail.SetValues(gun, representation, gun.displayDamageValue, gun.displayAccuracyValue, gun.displayRateOfFireValue,
				gun.displayMobilityValue, gun.displayCapacityValue, gun.description);
		}
		// Called for locked entries too, after the purchase prompt has opened.
		if (selectDelegate != null)
			selectDelegate();
	}

	public void AddonSelectedHandler (LoadoutSubmenuButton newItem)
	{
		if (newItem.locked)
			PurchaseItem(addonMenu, newItem.buttonValue);
		if (selectDelegate != null)
			selectDelegate();
	}

	public void PurchaseItem (LoadoutSubMenu menu, string itemName)
	{
		purchaseItem = itemName;
		purchaseMenu = menu;
		// PurchaseComplete reads the stored item and list, so a second PurchaseItem before
		// completion overwrites the first.
		LoadoutPurchaseMenu.instance.SetGrenade(itemName, PurchaseHandler);
	}

	public void PurchaseHandler (bool confirmed)
	{
		if (confirmed)
		{
			// Set just before the attempt, so completion reports to the menu that started this
			// purchase.
			loadoutMenu.productPurchaseCompleteDelegate = PurchaseComplete;
			loadoutMenu.AttemptPurchase(purchaseItem);
		}
	}

	/// <summary>
	/// The item bought is unlocked in every list that shows it (an addon in both gun menus) and selected.
	/// </summary>
	public void PurchaseComplete ()
	{
		// GetItem returns null in a list that lacks the item, such as an addon menu for a gun.
		foreach (LoadoutSubMenu menu in new LoadoutSubMenu[] { loadoutMenu.primaryMenu.addonMenu, loadoutMenu.secondaryMenu.addonMenu, purchaseMenu })
		{
			LoadoutSubmenuButton button = menu.GetItem(purchaseItem);
			if (button != null)
				button.SetLocked(false);
		}
		purchaseMenu.SelectItem(purchaseItem);
	}

	public GunParams GetSelected ()
	{
		GunParams gunParams;
		// Requires a selected gun; an unselected addon list gives "" and so an empty addons array.
		gunParams.gun = itemMenu.selectedItem.buttonValue;
		string addon = addonMenu.selectedItem != null ? addonMenu.selectedItem.buttonValue : string.Empty;
		gunParams.addons = (addon == string.Empty) ? new string[0] : new string[] { addon };
		return gunParams;
	}
}
