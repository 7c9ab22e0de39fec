using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The character's guns and grenade; one gun is held at a time.
/// </summary>
public class GunManager : MonoBehaviour
{
	public CharacterBase character;
	public Transform gunContainer;

	public Gun[] guns = new Gun[0];
	public int currentGun = 0;
	public Grenade grenade;
	public List<CharacterItem> items = new List<CharacterItem>();

	/// <summary>
	/// Replaces the guns, grenade and items with new ones from the object pool.
	/// </summary>
	public void Equip (CharacterParams charParams)
	{
		foreach (Gun gun in guns)
			Destroy(gun.gameObject);
		foreach (CharacterItem item in items)
			Destroy(item.gameObject);
		if (grenade != null)
			Destroy(grenade.gameObject);

		guns = new Gun[charParams.weapons.Length];
		for (int i = 0; i < guns.Length; i++)
			guns[i] = Take(charParams.weapons[i].gun).GetComponent<Gun>();
		items.Clear();
		foreach (string item in charParams.items)
			items.Add(Take(item).GetComponent<CharacterItem>());
		grenade = (charParams.grenade == string.Empty) ? null : Take(charParams.grenade).GetComponent<Grenade>();

		currentGun = -1;
		SwitchGun(0);
	}

	GameObject Take (string prefabName)
	{
		GameObject obj = (GameObject)Instantiate(ObjectPool.instance.GetObjectPrefab(prefabName));
		obj.transform.parent = gunContainer;
		obj.transform.localPosition = Vector3.zero;
		return obj;
	}

	public void SwitchGun (int index)
	{
		if (index < 0 || index >= guns.Length || index == currentGun)
			return;
		currentGun = index;
		for (int i = 0; i < guns.Length; i++)
			guns[i].gameObject.SetActiveRecursively(i == currentGun);
		character.shooter.gun = guns[currentGun];

		if (character.IsHUDTarget())
		{
			HUDController.instance.weaponSelector.SetIndex(currentGun, false);
			HUDController.instance.UpdateAmmo(guns[currentGun].currentAmmo, guns[currentGun].totalAmmo);
		}
	}

	/// <summary>
	/// A gun picked up takes the place of the held one.
	/// </summary>
	public void PickUpGun (string gunName)
	{
		Destroy(guns[currentGun].gameObject);
		guns[currentGun] = Take(gunName).GetComponent<Gun>();
		character.shooter.gun = guns[currentGun];
		if (character.IsHUDTarget())
			HUDController.instance.UpdateWeaponSelector();
	}
}
