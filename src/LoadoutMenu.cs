/*
 * Runs a loadout screen where the player picks a primary gun, a secondary gun, a helmet, a vest
 * and a grenade, and buys locked items with unlock points or an in-app purchase. Start wires the
 * confirm button and each sub-menu's select delegate, yields once, then applies the last used
 * loadout if every piece is owned, or else a fixed default. Each select handler clones a HUD
 * prefab for the chosen item into its tab, and ConfirmHandler reads the menus back through
 * GetCharacterParams. Purchases run AttemptPurchase, then a notice, then StartPurchase; when
 * points fall short they run product lookup, store purchase, receipt validation, a points top-up
 * and a retry, with each stage subscribing to static events before its call and unsubscribing in
 * both outcomes.
 */
using UnityEngine;
using System.Collections;

public class LoadoutMenu : MonoBehaviour {
	
	public UIButton confirmButton;
	/// <summary>
	/// Optional; ConfirmHandler calls it after storing the loadout and before the panel transition.
	/// </summary>
	public ConfirmDelegate confirmDelegate;
	
	public LoadoutTab primaryTab;
	public LoadoutTab secondaryTab;
	public LoadoutTab helmetTab;
	public LoadoutTab armorTab;
	public LoadoutTab grenadeTab;
	
	public LoadoutPrimaryMenu primaryMenu;
	public LoadoutSecondaryMenu secondaryMenu;
	public LoadoutHelmetMenu helmetMenu;
	public LoadoutVestMenu vestMenu;
	public LoadoutGrenadeMenu grenadeMenu;
	
	/// <summary>
	/// ConfirmHandler brings this panel in backwards only when both it and panelManager are set.
	/// </summary>
	public UIPanel closePanel;
	public UIPanelManager panelManager;
	
	public SpriteText unlockPointsText;
	
	protected UIPanel panel;
	
	/// <summary>
	/// Stays false until Start resumes after its yield; SetParams checks it to decide whether to
	/// apply or defer.
	/// </summary>
	protected bool started = false;
	/// <summary>
	/// Holds a loadout handed to SetParams before Start finished; Start applies it once and clears
	/// it, unless a valid last-used loadout replaces it first.
	/// </summary>
	protected CharacterParams initParams;
	
	IEnumerator Start() {
		panel = GetComponent<UIPanel>();
		confirmButton.scriptWithMethodToInvoke = this;
		confirmButton.methodToInvoke = "ConfirmHandler";
		
		primaryMenu.selectDelegate = PrimarySelectHandler;
		secondaryMenu.selectDelegate = SecondarySelectHandler;
		helmetMenu.selectDelegate = HelmetSelectHandler;
		vestMenu.selectDelegate = VestSelectHandler;
		grenadeMenu.selectDelegate = GrenadeSelectHandler;
		
		if(GameDataManager.instance != null) {
			unlockPointsText.Text = "UNLOCK POINTS: " + GameDataManager.localPlayerData.unlockPoints;
		}
		
		// Until this resumes, SetParams only stores its argument in initParams.
		yield return new WaitForSeconds(0f);
		started = true;
		
		if(GameDataManager.instance != null) {
			CharacterParams newParams = GameDataManager.instance.LastUsedParams();
			// A last-used loadout containing any unowned piece is dropped, leaving the earlier
			// deferred loadout or the default.
			if(newParams != null && ValidateParams(newParams)) {
				initParams = newParams;
			}
		}
		if(initParams != null) {
			SetParams(initParams);
			initParams = null;
		}
		else {
			// Default: weapons[0] is the primary and weapons[1] the secondary, with no addons and
			// no items, so SetParams leaves the helmet and vest menus untouched.
			CharacterParams defaultParams = new CharacterParams();
			GunParams primaryParam;
			primaryParam.gun = "MAC10";
			primaryParam.addons = new string[0];
			GunParams secondaryParam;
			secondaryParam.gun = "Beretta92";
			secondaryParam.addons = new string[0];
			defaultParams.weapons = new GunParams[] { primaryParam, secondaryParam };
			defaultParams.grenade = "FragGrenade";
			defaultParams.items = new string[] { };
			SetParams(defaultParams);
		}
		
		// Removing this in OnDestroy does no harm if Start never got here, because removing an
		// absent handler from a delegate does nothing.
		GameDataManager.playerDataUpdateHandler += PlayerDataUpdateHandler;
		
	}
	
	/// <summary>
	/// Set by AttemptPurchase; read by PurchaseHandler and again after a validated receipt to retry
	/// the same item.
	/// </summary>
	protected string currentPurchaseItem;
	
	protected bool ignorePurchase = false;
	
	/// <summary>
	/// The in-app bundle chosen to cover the shortfall; its unlockPoints are credited after receipt
	/// validation.
	/// </summary>
	protected IAP neededIAP;
	protected StoreKitProduct selectedProduct;
	
	/// <summary>
	/// Fails on the first unowned gun, addon, item or grenade, or if weapons, items or grenade is
	/// null. Empty addon and item strings count as empty slots and are skipped. Needs
	/// GameDataManager.instance, which Start checks before calling.
	/// </summary>
	public bool ValidateParams(CharacterParams newParams) {
		if(newParams.weapons == null) {
			return false;
		}
		foreach(GunParams param in newParams.weapons) {
			if(!GameDataManager.instance.IsItemOwned(param.gun)) {
				return false;
			}
			foreach(string add in param.addons) {
				if(add == string.Empty) {
					continue;
				}
				if(!GameDataManager.instance.IsItemOwned(add)) {
					return false;
				}
			}
		}
		
		if(newParams.items == null) {
			return false;
		}
		foreach(string item in newParams.items) {
			if(item == string.Empty) {
				continue;
			}
			if(!GameDataManager.instance.IsItemOwned(item)) {
				return false;
			}
		}
		
		if(newParams.grenade == null) {
			return false;
		}
		if(!GameDataManager.instance.IsItemOwned(newParams.grenade)) {
			return false;
		}
		
		return true;
	}
	
	void OnDestroy() {
		GameDataManager.playerDataUpdateHandler -= PlayerDataUpdateHandler;
	}
	
	/// <summary>
	/// Rebuilds the same label Start sets, whenever the player data update event fires.
	/// </summary>
	public void PlayerDataUpdateHandler() {
		unlockPointsText.Text = "UNLOCK POINTS: " + GameDataManager.localPlayerData.unlockPoints;
	}
	
	/// <summary>
	/// Invoked by StartPurchase when the server answers success.
	/// </summary>
	public LoadoutSelectDelegate productPurchaseCompleteDelegate;
	public LoadoutSelectDelegate productPurchaseCancelDelegate;
	
	/// <summary>
	/// Looks up the selected gun's prefab by name and clones its HUD representation; every
	/// selection creates a new instance for the tab.
	/// </summary>
	public void PrimarySelectHandler() {
		GameObject newDisplayImage = Instantiate(ObjectPool.instance.GetObjectPrefab(primaryMenu.GetSelected().gun).GetComponent<Gun>().HUDRepresentationPrefab) as GameObject;
		primaryTab.SetDisplayImage(newDisplayImage);
	}
	
	public void SecondarySelectHandler() {
		GameObject newDisplayImage = Instantiate(ObjectPool.instance.GetObjectPrefab(secondaryMenu.GetSelected().gun).GetComponent<Gun>().HUDRepresentationPrefab) as GameObject;
		secondaryTab.SetDisplayImage(newDisplayImage);
	}
	
	public void HelmetSelectHandler() {
		GameObject newDisplayImage = null;
		// An empty selection means none, so a placeholder prefab is shown instead of an item
		// lookup.
		if(helmetMenu.GetSelected() == string.Empty) {
			newDisplayImage = Instantiate(vestMenu.noneDisplayPrefab) as GameObject;
		}
		else {
			newDisplayImage = Instantiate(ObjectPool.instance.GetObjectPrefab(helmetMenu.GetSelected()).GetComponent<CharacterItem>().HUDRepresentationPrefab) as GameObject;
		}
		helmetTab.SetDisplayImage(newDisplayImage);
	}
	
	public void VestSelectHandler() {
		GameObject newDisplayImage = null;
		if(vestMenu.GetSelected() == string.Empty) {
			newDisplayImage = Instantiate(vestMenu.noneDisplayPrefab) as GameObject;
		}
		else {
			newDisplayImage = Instantiate(ObjectPool.instance.GetObjectPrefab(vestMenu.GetSelected()).GetComponent<CharacterItem>().HUDRepresentationPrefab) as GameObject;
		}
		armorTab.SetDisplayImage(newDisplayImage);
	}
	
	public void GrenadeSelectHandler() {
		GameObject newDisplayImage = null;
		if(grenadeMenu.GetSelected() == string.Empty) {
			newDisplayImage = Instantiate(grenadeMenu.noneDisplayPrefab) as GameObject;
		}
		else {
			newDisplayImage = Instantiate(ObjectPool.instance.GetObjectPrefab(grenadeMenu.GetSelected()).GetComponent<Grenade>().HUDRepresentationPrefab) as GameObject;
		}
		grenadeTab.SetDisplayImage(newDisplayImage);
	}
	
	/// <summary>
	/// The network controller takes priority; when neither controller exists, the delegate and
	/// panel transition still run.
	/// </summary>
	public void ConfirmHandler() {
		if(NetworkClientController.instance != null) {
			NetworkClientController.instance.lastParams = GetCharacterParams();
		}
		else if(LocalController.instance != null) {
			LocalController.instance.localCharacterParams = GetCharacterParams();
		}
		if(confirmDelegate != null) {
			confirmDelegate();
		}
		if(panelManager != null && closePanel != null) {
			panelManager.BringIn(closePanel, UIPanelManager.MENU_DIRECTION.Backwards);
		}
	}
	
	/// <summary>
	/// Weapon order must match SetParams, which reads index 0 as primary and 1 as secondary. Empty
	/// helmet or vest picks are left out, so items holds zero to two names; the grenade is copied
	/// even when empty.
	/// </summary>
	public CharacterParams GetCharacterParams() {
		CharacterParams newParams = new CharacterParams();
		newParams.weapons = new GunParams[] { primaryMenu.GetSelected(), secondaryMenu.GetSelected() };
		
		System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string>();
		
		if(helmetMenu.GetSelected() != string.Empty) {
			items.Add(helmetMenu.GetSelected());
		}
		if(vestMenu.GetSelected() != string.Empty) {
			items.Add(vestMenu.GetSelected());
		}
		
		newParams.items = items.ToArray();
		newParams.grenade = grenadeMenu.GetSelected();
		return newParams;
	}
	
	/// <summary>
	/// Needs at least two weapons and a non-null items array. An item is applied only if it appears
	/// in the head or torso lists; when several match, the last match in the list order wins. A
	/// menu with no match keeps its current choice.
	/// </summary>
	public void SetParams(CharacterParams newParams) {
		if(!started) {
			initParams = newParams;
			return;
		}
		
		primaryMenu.SetGunParams(newParams.weapons[0]);
		secondaryMenu.SetGunParams(newParams.weapons[1]);
		
		foreach(string headItem in Globals.HEAD_ITEMS) {
			foreach(string item in newParams.items) {
				if(item == headItem) {
					helmetMenu.SetItem(item);
				}
			}
		}
		
		foreach(string torsoItem in Globals.TORSO_ITEMS) {
			foreach(string item in newParams.items) {
				if(item == torsoItem) {
					vestMenu.SetItem(item);
				}
			}
		}
		
		grenadeMenu.SetItem(newParams.grenade);
	}
	
	/// <summary>
	/// A price of -1 is treated as not for sale, and nothing happens. For example, price 500 with
	/// 200 points leaves a shortfall of 300, and the first IAP in Globals.IAPs order offering at
	/// least 300 points is chosen, so list order decides the bundle.
	/// </summary>
	public void AttemptPurchase(string itemName) {
		int price = GameDataManager.instance.GetShopPrice(itemName);
		if(price != -1) {
			currentPurchaseItem = itemName;
			if(GameDataManager.localPlayerData.unlockPoints >= price) {
				NoticeWindow.instance.ShowNotice("ARE YOU SURE YOU WANT TO PURCHASE THIS FOR " + price + " UNLOCK POINTS?", "PURCHASE", "CANCEL", PurchaseHandler);
			}
			else {
				foreach(IAP iap in Globals.IAPs) {
					if(iap.unlockPoints >= price - GameDataManager.localPlayerData.unlockPoints) {
						neededIAP = iap;
						break;
					}
				}
				NoticeWindow.instance.ShowNotice("YOU DO NOT HAVE ENOUGH UNLOCK POINTS, WOULD YOU LIKE TO PURCHASE " + neededIAP.description + "?", "YES", "NO", IAPConfirmHandler);
			}
		}
	}
	
	public void IAPConfirmHandler(bool confirmed) {
		if(confirmed) {
			StartIAP(neededIAP);
		}
	}
	
	/// <summary>
	/// Subscribes before requesting so the reply reaches this object; either reply handler hides
	/// the status window and unsubscribes.
	/// </summary>
	public void StartIAP(IAP iap) {
		StoreKitManager.productListReceived += GetIAPProductListSuccess;
		StoreKitManager.productListRequestFailed += GetIAPProductListFailure;
		StatusWindow.instance.ShowWindow("LOADING DATA...");
		StoreKitBinding.requestProductData(iap.id);
	}
	
	/// <summary>
	/// Goes on only when exactly one product comes back; any other count just closes the loading
	/// window.
	/// </summary>
	public void GetIAPProductListSuccess(System.Collections.Generic.List<StoreKitProduct> products) {
		StatusWindow.instance.HideWindow();
		StoreKitManager.productListReceived -= GetIAPProductListSuccess;
		StoreKitManager.productListRequestFailed -= GetIAPProductListFailure;
		selectedProduct = null;
		if(products.Count == 1) {
			selectedProduct = products[0];
			NoticeWindow.instance.ShowNotice("ARE YOU SURE YOU WANT TO PURCHASE " + selectedProduct.description.ToUpper() + " FOR " + selectedProduct.currencySymbol + selectedProduct.price + "?", "PURCHASE", "CANCEL", FinalIAPConfirmHandler);
		}
	}
	
	public void GetIAPProductListFailure(string error) {
		StatusWindow.instance.HideWindow();
		StoreKitManager.productListReceived -= GetIAPProductListSuccess;
		StoreKitManager.productListRequestFailed -= GetIAPProductListFailure;
		NoticeWindow.instance.ShowNotice("COULD NOT PURCHASE ITEM RIGHT NOW", "CLOSE", null);
	}
	
	/// <summary>
	/// Cancellation is routed to the same handler as failure.
	/// </summary>
	public void FinalIAPConfirmHandler(bool confirmed) {
		if(confirmed) {
			StatusWindow.instance.ShowWindow("PURCHASING...");
			StoreKitManager.purchaseSuccessful += PurchaseIAPSuccessHandler;
			StoreKitManager.purchaseFailed += PurchaseIAPFailedHandler;
			StoreKitManager.purchaseCancelled += PurchaseIAPFailedHandler;
			StoreKitBinding.purchaseProduct(selectedProduct.productIdentifier, 1);
		}
	}
	
	/// <summary>
	/// The status window stays up until one of the receipt validation handlers hides it.
	/// </summary>
	public void PurchaseIAPSuccessHandler(string productID, string receipt, int quantity) {
		StoreKitManager.purchaseSuccessful -= PurchaseIAPSuccessHandler;
		StoreKitManager.purchaseFailed -= PurchaseIAPFailedHandler;
		StoreKitManager.purchaseCancelled -= PurchaseIAPFailedHandler;
		
		GameDataManager.receiptValidateSuccessHandler += ReceiptValidateSuccessHandler;
		GameDataManager.receiptValidateFailedHandler += ReceiptValidateFailedHandler;
		GameDataManager.instance.ValidateStoreReceipt(receipt);
	}
	
	public void ReceiptValidateSuccessHandler() {
		StatusWindow.instance.HideWindow();
		
		GameDataManager.receiptValidateSuccessHandler -= ReceiptValidateSuccessHandler;
		GameDataManager.receiptValidateFailedHandler -= ReceiptValidateFailedHandler;
		
		// Credits the bundle locally and pushes it, then retries the purchase, which can now reach
		// the enough-points branch and ask for confirmation again.
		GameDataManager.localPlayerData.unlockPoints += neededIAP.unlockPoints;
		GameDataManager.instance.UpdatePlayerData();
		
		AttemptPurchase(currentPurchaseItem);
	}
	
	public void ReceiptValidateFailedHandler() {
		StatusWindow.instance.HideWindow();
		
		GameDataManager.receiptValidateSuccessHandler -= ReceiptValidateSuccessHandler;
		GameDataManager.receiptValidateFailedHandler -= ReceiptValidateFailedHandler;
		
		NoticeWindow.instance.ShowNotice("THERE WAS AN ERROR VALIDATING YOUR PURCHASE, PLEASE TRY LOGGING IN AGAIN LATER TO COMPLETE THIS PURCHASE", "CLOSE", null);
	}
	
	/// <summary>
	/// Also receives cancellations, so a cancelled purchase shows this same error.
	/// </summary>
	public void PurchaseIAPFailedHandler(string error) {
		StoreKitManager.purchaseSuccessful -= PurchaseIAPSuccessHandler;
		StoreKitManager.purchaseFailed -= PurchaseIAPFailedHandler;
		StoreKitManager.purchaseCancelled -= PurchaseIAPFailedHandler;
		StatusWindow.instance.HideWindow();
		NoticeWindow.instance.ShowNotice("THERE WAS AN ERROR PURCHASING THIS PRODUCT, PLEASE TRY AGAIN LATER.", "CLOSE", null);
	}
	
	public void PurchaseHandler(bool confirmed) {
		if(confirmed) {
			StartCoroutine(StartPurchase(currentPurchaseItem));
		}
	}
	
	/// <summary>
	/// Posts the player id and item name, each passed through Encrypt, and matches the reply text
	/// exactly; any text other than the three known answers falls through to the unknown error
	/// notice.
	/// </summary>
	public IEnumerator StartPurchase(string itemName) {
		StatusWindow.instance.ShowWindow("PURCHASING...");
		
		WWWForm formData = new WWWForm();
		formData.AddField("gc_id", GameSecurity.Encrypt(GameDataManager.localPlayerData.id));
		formData.AddField("item", GameSecurity.Encrypt(itemName));
		
		WWW purchaseAttempt = new WWW(Globals.DATA_SERVER_ADDRESS_ROOT + Globals.PURCHASE_ITEM_URL, formData);
		yield return purchaseAttempt;
		
		StatusWindow.instance.HideWindow();
		
		if(purchaseAttempt.text == "success") {
			GameDataManager.instance.UpdatePlayerData();
			if(productPurchaseCompleteDelegate != null) {
				productPurchaseCompleteDelegate();
			}
		}
		else if(purchaseAttempt.text == "cannotAfford") {
			NoticeWindow.instance.ShowNotice("YOU CANNOT AFFORD THIS ITEM", "CLOSE", null);
		}
		else if(purchaseAttempt.text == "alreadyOwn") {
			NoticeWindow.instance.ShowNotice("YOU ALREADY OWN THIS ITEM", "CLOSE", null);
		}
		else {
			NoticeWindow.instance.ShowNotice("UNKNOWN ERROR PURCHASING ITEM...", "CLOSE", null);
		}
	}
}
