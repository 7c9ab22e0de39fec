using UnityEngine;
using System.Collections.Generic;

public class LoadoutVestMenu : MonoBehaviour
{
	public LoadoutMenu loadoutMenu;
	public LoadoutSubMenu itemMenu;
	public LoadoutItemDetail itemDetail;
	
	public LoadoutSelectDelegate selectDelegate;
	
	public GameObject noneDisplayPrefab;

	protected List<CharacterItem> items;
	
	protected string purchaseItem;	// item that has been selected to purchased
	
	/// <summary>
	/// Builds the button list: slot 0 is "NONE" with an empty value, followed by one button per
	/// entry in Globals.TORSO_ITEMS in that order.
	/// </summary>
	private void Start()
	{
		items = new List<CharacterItem>();
		
		List<string> buttonNames = new List<string>();
		List<string> buttonValues = new List<string>();
		List<bool> isLocked = new List<bool>();
		
		// remember to add a "clear item"
		buttonNames.Add( "NONE" );
		buttonValues.Add( string.Empty );
		isLocked.Add( false );
		
		foreach( string itemId in Globals.TORSO_ITEMS ) {
			GameObject obj = ObjectPool.instance.GetObjectPrefab( itemId );		
			
			CharacterItem charItem = obj.GetComponent<CharacterItem>();
			items.Add( charItem );
			
			buttonNames.Add( charItem.displayName );
			buttonValues.Add( itemId );
			// An item is locked when it is not owned; picking a locked button starts a purchase
			// instead of showing details.
			isLocked.Add( !GameDataManager.instance.IsItemOwned( itemId ) );
		}
		
		// put the values in the menu
		itemMenu.SetValues( buttonNames.ToArray(), buttonValues.ToArray(), isLocked.ToArray() );
		itemMenu.itemSelectedDelegate = ItemSelectedHandler;
		// Selecting index 0 starts the menu on "NONE".
		itemMenu.SelectItem( 0 );	

	}
	
	// select an item given an external item string
	public void SetItem( string item )
	{
		// if the user owns the item, set it
		if( GameDataManager.instance.IsItemOwned( item ) ) {
			itemMenu.SelectItem( item );
		}
	}
	
	public void ItemSelectedHandler( LoadoutSubmenuButton newItem )
	{
		// An empty value marks the "NONE" button.
		if( newItem.buttonValue != string.Empty ) {
			
			// if locked
			if( newItem.locked ) {
				PurchaseItem( newItem.buttonValue );
			}
			else {
				// set the item in the item detail menu
				GameObject itemPrefab = ObjectPool.instance.GetObjectPrefab( itemMenu.selectedItem.buttonValue );
				CharacterItem charItem = itemPrefab.GetComponent<CharacterItem>();
				
				// The detail view gets its own instance of the prefab, not the pooled prefab
				// itself.
				GameObject obj = Instantiate( charItem.gameObject ) as GameObject;
				
				itemDetail.SetValues( charItem, 
										obj,
										charItem.displayProtectionValue, 
										charItem.displayMobilityValue, 
										charItem.description );
			}
		}
		// if no item was selected
		else {
			
			// create an empty object
			GameObject obj = Instantiate( noneDisplayPrefab.gameObject ) as GameObject;
			
			// With no item, the protection and mobility values shown are both 0.5.
			itemDetail.SetValues( null, obj, 0.5f, 0.5f, string.Empty);
		}
		
		// call the delegate if one exists
		if( selectDelegate != null ) {
			selectDelegate();
		}
	}
	
	public void PurchaseItem( string itemName )
	{
		// Kept so that the confirm and completion callbacks know which item the purchase concerns.
		purchaseItem = itemName;
		
		GameObject itemPrefab = ObjectPool.instance.GetObjectPrefab( itemName );
		CharacterItem charItem = itemPrefab.GetComponent<CharacterItem>();
		
		LoadoutPurchaseMenu.instance.SetItem( itemName, 
			charItem.displayProtectionValue, charItem.displayMobilityValue,
			PurchaseHandler );
	}
	
	public void PurchaseHandler( bool confirmed )
	{
		if( confirmed ) {
			// setup to process the purchase
			loadoutMenu.productPurchaseCompleteDelegate = PurchaseComplete;
			loadoutMenu.AttemptPurchase( purchaseItem );
		}
	}
	
	public void PurchaseComplete()
	{
		// set this one to be unlocked
		LoadoutSubmenuButton button = itemMenu.GetItem( purchaseItem );
		button.SetLocked( false );
		
		// Reselecting after unlocking runs ItemSelectedHandler again, so the details now show
		// instead of another purchase prompt.
		itemMenu.SelectItem( purchaseItem );
	}
	
	public string GetSelected()
	{
		return itemMenu.selectedItem.buttonValue;
	}
}
