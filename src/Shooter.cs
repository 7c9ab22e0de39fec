using UnityEngine;

public class Shooter : MonoBehaviour
{
	public CharacterBase character;
	public Gun gun;
	public float grenadeSpeed = 10f;

	/// <summary>
	/// Fills the clip from the reserve.
	/// </summary>
	public void Reload ()
	{
		if (gun == null)
			return;
		int taken = Mathf.Min(gun.clipSize - gun.currentAmmo, gun.totalAmmo);
		gun.currentAmmo += taken;
		gun.totalAmmo -= taken;
		if (character.IsHUDTarget())
			HUDController.instance.UpdateAmmo(gun.currentAmmo, gun.totalAmmo);
	}

	/// <summary>
	/// Launches the held grenade along the direction; the character has none after.
	/// </summary>
	public void ThrowGrenade (Vector3 direction)
	{
		Grenade grenade = character.gunManager.grenade;
		if (grenade == null)
			return;
		grenade.transform.parent = null;
		grenade.velocity = direction.normalized * grenadeSpeed;
		character.gunManager.grenade = null;
	}
}
