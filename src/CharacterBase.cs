using System.Collections.Generic;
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
	public float speed = 5f;

	public GunManager gunManager;
	public Shooter shooter;
	public Aimer aimer;

	public ClientInputCommand[] previousClientCommands = new ClientInputCommand[10];

	/// <summary>
	/// The server, or the local game, moves, aims and fires the character by its newest command.
	/// </summary>
	protected override void Update ()
	{
		base.Update();
		if (!spawned || !Simulating())
			return;
		ClientInputCommand command = previousClientCommands[0];
		transform.position = transform.position + command.moveDirection * speed * Time.deltaTime;
		if (command.firing)
			shooter.Fire(command);
	}

	void OnDestroy ()
	{
		if (NetworkController.instance != null)
			NetworkController.instance.networkedObjects.Remove(this);
	}

	/// <summary>
	/// True on the server and in a local game, where hits, damage and deaths are decided.
	/// </summary>
	public static bool Simulating ()
	{
		return Network.isServer || NetworkController.instance == null;
	}

	/// <summary>
	/// The characters of the match, or of the local game.
	/// </summary>
	public static List<CharacterBase> All ()
	{
		return NetworkController.instance != null ? NetworkController.instance.spawnedCharacters : SinglePlayerGameManager.instance.characters;
	}

	/// <summary>
	/// Another living character this one may hurt: anyone in free-for-all, the other team's where
	/// teams play (team games, and zombies against players).
	/// </summary>
	public bool IsEnemy (CharacterBase other)
	{
		bool teams = GameController.instance == null || GameController.instance.teamGame || NetworkController.instance.networkGameType == NetworkGameType.ZOMBIE;
		return other != this && other.spawned && (!teams || other.team != team);
	}

	/// <summary>
	/// The new life reaches every player; at 0 the kill is counted and the character taken out.
	/// </summary>
	public void TakeDamage (float damage, int killerUID)
	{
		networkView.RPC("UpdateLife", RPCMode.All, life - damage);
		if (life > 0 || !spawned)
			return;
		NetworkController net = NetworkController.instance;
		if (net == null)
		{
			SinglePlayerGameManager.instance.CharacterKilled(this);
		}
		else if (net.networkGameType == NetworkGameType.ZOMBIE && team == Team.BAD)
		{
			net.KillZombie(uid);
		}
		else
		{
			if (net.networkGameType == NetworkGameType.NORMAL)
				net.SendGameEvent(new GameEvent { killerUID = killerUID, victimUID = uid });
			net.KillPlayer(uid);
		}
	}

	[RPC] public void UpdateLife (float newLife)
	{
		life = newLife;
		if (IsHUDTarget())
			HUDController.instance.UpdateLife(life / originalLife);
	}

	[RPC] public void ThrowGrenadeNetwork (Vector3 direction)
	{
		shooter.ThrowGrenade(direction);
	}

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
		if (command.aimDirection != Vector3.zero)
			aimer.currentAimDireciton = command.aimDirection;
	}

	public bool IsHUDTarget ()
	{
		return HUDController.instance != null && HUDController.instance.targetCharacter == this;
	}
}
