using UnityEngine;

public class Shooter : MonoBehaviour
{
	public CharacterBase character;
	public Gun gun;
	public float grenadeSpeed = 10f;
	public float nextShotTime;

	/// <summary>
	/// Fires the held gun along the aim at its rate of fire, one round a shot. On the server the
	/// others are tested where the shooter saw them at the command's time.
	/// </summary>
	public void Fire (ClientInputCommand command)
	{
		if (gun == null || gun.currentAmmo <= 0 || Time.time < nextShotTime)
			return;
		nextShotTime = Time.time + 1f / gun.rateOfFire;
		gun.currentAmmo--;
		if (character.IsHUDTarget())
			HUDController.instance.UpdateAmmo(gun.currentAmmo, gun.totalAmmo);

		Vector3 from = character.transform.position;
		NetworkShot shot = new NetworkShot(from, from + character.aimer.currentAimDireciton.normalized * gun.range, gun.damage);
		shot.time = command.time;
		NetworkController net = NetworkController.instance;
		if (net != null)
			net.SimulateGameAtTime(shot.time - net.GetInfoForUID(character.uid).interpolationTime, character);
		Ray ray = new Ray(shot.fromPosition, shot.toPosition - shot.fromPosition);
		CharacterBase target = null;
		float nearest = gun.range;
		foreach (CharacterBase other in CharacterBase.All())
		{
			RaycastHit hit;
			if (character.IsEnemy(other) && other.GetComponent<Collider>().Raycast(ray, out hit, nearest))
			{
				target = other;
				nearest = hit.distance;
			}
		}
		if (net != null)
			net.RestoreGameToCurrentTime(character);
		if (target != null)
			target.TakeDamage(shot.damage, character.uid);
	}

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
	/// Launches a copy of the held grenade along the direction; the character keeps its grenade.
	/// </summary>
	public void ThrowGrenade (Vector3 direction)
	{
		Grenade held = character.gunManager.grenade;
		if (held == null)
			return;
		Grenade grenade = ((GameObject)Instantiate(held.gameObject, held.transform.position, Quaternion.identity)).GetComponent<Grenade>();
		grenade.velocity = direction.normalized * grenadeSpeed;
		grenade.thrower = character;
		grenade.Invoke("Explode", grenade.fuseTime);
	}
}
