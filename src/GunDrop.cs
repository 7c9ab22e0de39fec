using UnityEngine;

/// <summary>
/// A gun lying in the level: the local character standing on it gets the HUD's pick-up button.
/// </summary>
public class GunDrop : MonoBehaviour
{
	public Gun gun;

	void OnTriggerEnter (Collider other)
	{
		if (IsLocalCharacter(other))
			HUDController.instance.ShowPickUpButton(this);
	}

	void OnTriggerExit (Collider other)
	{
		if (IsLocalCharacter(other))
			HUDController.instance.HidePickUpButton(this);
	}

	bool IsLocalCharacter (Collider other)
	{
		return NetworkClientController.instance != null && NetworkClientController.instance.character != null
			&& other.GetComponent<CharacterBase>() == NetworkClientController.instance.character;
	}

	public void SendPickUpRequest (int playerUID)
	{
		networkView.RPC("PickUp", RPCMode.Server, playerUID);
	}

	[RPC] public void PickUp (int playerUID, NetworkMessageInfo info)
	{
		CharacterBase chara = NetworkController.instance.GetCharacterForUID(playerUID);
		if (chara != null && chara.spawned && NetworkController.instance.IsPlayerUID(info.sender, playerUID))
		{
			chara.gunManager.PickUpGun(gun.name);
			networkView.RPC("RemoveDrop", RPCMode.All);
		}
	}

	/// <summary>
	/// A drop taken is gone for every player.
	/// </summary>
	[RPC] public void RemoveDrop ()
	{
		HUDController.instance.HidePickUpButton(this);
		Destroy(gameObject);
	}
}
