/*
 * Shows an item's protection and mobility bars, an extra stat line and a preview object,
 * destroying the previous preview on each SetValues call.
 */
using UnityEngine;

public class LoadoutItemDetail : MonoBehaviour {
	public Transform itemDisplayContainer;
	
	public GunStatBar mobilityBar;
	public GunStatBar protectionBar;
	
	public SpriteText extraStat;
	
	public float barSpeed = .5f;
	
	protected GameObject itemDisplay;
	
	// Use this for initialization
	void Start () {
		extraStat.Text = string.Empty;
	}
	
	public void SetValues(CharacterItem item, GameObject itemObj, float protectionValue, float mobilityValue, string extraValue) {
		if (itemDisplay != null)
			Destroy(itemDisplay);
		
		protectionBar.SetValue(protectionValue, barSpeed);
		mobilityBar.SetValue(mobilityValue, barSpeed);
		extraStat.Text = extraValue;
		
		itemObj.transform.parent = itemDisplayContainer;
		
		// A null item, as sent for the no-helmet choice, gets unit scale with no rotation or
		// offset; otherwise the item's own menu transform places it.
		if (item != null) {
			itemObj.transform.localScale = item.menuScale;
			itemObj.transform.localPosition = item.menuPosition;
			itemObj.transform.localEulerAngles = item.menuRotation;
		}
		else {
			itemObj.transform.localScale = Vector3.one;
			itemObj.transform.localEulerAngles = Vector3.zero;
			itemObj.transform.localPosition = Vector3.zero;
		}
		
		itemObj.layer = gameObject.layer;
		
		itemDisplay = itemObj;
	}
}
