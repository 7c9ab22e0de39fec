/*
 * Shows a gun's five stat bars, an extra stat line and a preview object. Each SetValues call
 * destroys the previous preview and animates the bars toward the new values at barSpeed. It then
 * places the new object using the gun's own menu scale, rotation and position.
 */
using UnityEngine;

public class LoadoutGunDetail : MonoBehaviour {
	public Transform gunDisplayContainer;
	
	public GunStatBar damageBar;
	public GunStatBar rofBar;
	public GunStatBar mobilityBar;
	public GunStatBar capacityBar;
	public GunStatBar accuracyBar;
	
	public SpriteText extraStat;
	
	public float barSpeed = .5f;
	
	protected GameObject gunDisplay;
	
	// Use this for initialization
	void Start () {
		extraStat.Text = string.Empty;
	}
	
	public void SetValues(Gun gun, GameObject gunObj, float damageValue, float accuracyValue, float rofValue, float mobilityValue, float capacityValue, string extraValue) {
		if (gunDisplay != null)
			Destroy(gunDisplay);
		
		damageBar.SetValue(damageValue, barSpeed);
		accuracyBar.SetValue(accuracyValue, barSpeed);
		rofBar.SetValue(rofValue, barSpeed);
		mobilityBar.SetValue(mobilityValue, barSpeed);
		capacityBar.SetValue(capacityValue, barSpeed);
		extraStat.Text = extraValue;
		
		// Reparenting first makes the gun's menu transform values relative to the display
		// container.
		gunObj.transform.parent = gunDisplayContainer;
		gunObj.transform.localScale = gun.menuScale;
		gunObj.transform.localEulerAngles = gun.menuRotation;
		gunObj.transform.localPosition = gun.menuPosition;
		gunObj.layer = gameObject.layer;
		
		gunDisplay = gunObj;
	}
}
