using UnityEngine;

/// <summary>
/// A player's, bot's or zombie's character: spawned with a loadout, reset when killed, and driven by
/// the client's input commands.
/// </summary>
public class CharacterBase : DynamicNetworkObject
{
	public NetworkPlayer owner;
	public int uid;
	public string characterName = "";
	public bool spawned = false;
	public float life = 100f;
	public float originalLife = 100f;
	public CharacterSkinType skinType;
	public Team team;

	public GunManager gunManager;
	public Shooter shooter;
	public Aimer aimer;

	public ClientInputCommand[] previousClientCommands = new ClientInputCommand[10];

	public void SetPlayerOwner (NetworkPlayer player, int playerUID)
	{
		owner = player;
		uid = playerUID;
	}

	public void ResetCharacter ()
	{
		spawned = false;
		life = originalLife;
		previousClientCommands = new ClientInputCommand[previousClientCommands.Length];
		if (NetworkController.instance != null)
			NetworkController.instance.networkedObjects.Remove(this);
	}

	/// <summary>
	/// Places the character, restores its life and equips the loadout; an empty loadout (zombies)
	/// keeps what the prefab has.
	/// </summary>
	[RPC] public void SpawnCharacter (Vector3 position, string serializedParams)
	{
		transform.position = position;
		life = originalLife;
		spawned = true;

		if (serializedParams != string.Empty)
		{
			CharacterParams charParams = CharacterParams.Deserialize(serializedParams);
			characterName = charParams.name;
			skinType = charParams.skinType;
			team = charParams.team;
			gunManager.Equip(charParams);
		}

		if (NetworkController.instance != null && !NetworkController.instance.networkedObjects.Contains(this))
			NetworkController.instance.networkedObjects.Add(this);

		if (NetworkClientController.instance != null && uid == NetworkClientController.uid)
		{
			NetworkClientController.instance.character = this;
			HUDController.instance.SetNewTargetCharacter(this);
		}
	}

	[RPC] public void UpdateName (string newName)
	{
		characterName = newName;
	}

	[RPC] public void StartReloadNetwork ()
	{
		shooter.Reload();
	}

	/// <summary>
	/// Keeps the newest command first and takes its aim.
	/// </summary>
	public void ReceiveClientInput (ClientInputCommand command)
	{
		for (int i = previousClientCommands.Length - 1; i > 0; i--)
			previousClientCommands[i] = previousClientCommands[i - 1];
		previousClientCommands[0] = command;
		aimer.currentAimDireciton = command.aimDirection;
	}

	public bool IsHUDTarget ()
	{
		return HUDController.instance != null && HUDController.instance.targetCharacter == this;
	}
}
