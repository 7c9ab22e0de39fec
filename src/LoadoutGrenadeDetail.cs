/*
 * Shows a grenade's description and a preview object, replacing the previous preview on each
 * SetValues call.
 */
using UnityEngine;

public class LoadoutGrenadeDetail : MonoBehaviour {
	public Transform itemDisplayContainer;
	
	public SpriteText extraStat;
	
	protected GameObject itemDisplay;
	
	// Use this for initialization
	void Start () {
		extraStat.Text = string.Empty;
	}
	
	public void SetValues(Grenade grenade, GameObject itemObj, string extraValue) {
		if (itemDisplay != null)
			Destroy(itemDisplay);
		
		extraStat.Text = extraValue;
		
		itemObj.transform.parent = itemDisplayContainer;
		itemObj.transform.localScale = new Vector3(0.75f,0.75f,0.75f);
		itemObj.transform.localEulerAngles = Vector3.zero;
		itemObj.transform.localPosition = Vector3.zero;
		// Puts the preview on the same layer as this panel, so layer-based camera culling treats
		// both the same way.
		itemObj.layer = gameObject.layer;
		
		itemDisplay = itemObj;
	}
}
