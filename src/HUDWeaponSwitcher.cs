/*
 * Shows one weapon button at a time along with the ammo counts. SetNewButtons destroys the old
 * buttons and places the new ones at one spot, so only which one is active tells them apart. Each
 * button calls NextWeaponHandler, which advances the index and tells the delegate.
 * GunManager.SwitchGun calls SetIndex with callDelegate false, so a switch made in code is not
 * sent back through the delegate.
 */
using UnityEngine;

/// <summary>
/// One button per gun, the current one shown; a tap moves to the next gun and tells the delegate.
/// </summary>
public class HUDWeaponSwitcher : MonoBehaviour
{
	public Transform buttonContainer;
	public SpriteText currentAmmoText;
	public SpriteText totalAmmoText;
	public ToggleButtonChangedDelegate switchWeaponDelegate;

	public UIButton[] buttons = new UIButton[0];
	public int currentIndex = 0;

	public void SetNewButtons (UIButton[] newButtons)
	{
		foreach (UIButton old in buttons)
			Destroy(old.gameObject);
		buttons = newButtons;
		foreach (UIButton button in buttons)
		{
			button.transform.parent = buttonContainer;
			button.transform.localPosition = Vector3.zero;
			button.scriptWithMethodToInvoke = this;
			button.methodToInvoke = "NextWeaponHandler";
		}
	}

	public void NextWeaponHandler ()
	{
		// Wraps around: with 3 buttons, index 2 moves to 0. At least one button is needed, as
		// modulo by zero throws.
		SetIndex((currentIndex + 1) % buttons.Length, true);
	}

	public void SetIndex (int index, bool callDelegate)
	{
		currentIndex = index;
		for (int i = 0; i < buttons.Length; i++)
			buttons[i].gameObject.SetActiveRecursively(i == index);
		if (callDelegate && switchWeaponDelegate != null)
			switchWeaponDelegate(index);
	}

	public void SetCurrentAmmo (int ammo)
	{
		currentAmmoText.Text = ammo.ToString();
	}

	public void SetTotalAmmo (int ammo)
	{
		totalAmmoText.Text = ammo.ToString();
	}
}
