/*
 * Coordinates a Unity legacy-networking match from one component. The server registers players and
 * bots, allocates view IDs and sends buffered RPCs so that every peer builds the same character
 * objects. Clients send input, spawn requests and heartbeats back through RPCs on the same
 * networkView. Characters are created parked at a far-off position, moved into play by a buffered
 * SpawnCharacter RPC, and parked again on death after their buffered RPCs are cleared. Methods
 * named Send or Request are mostly RPC entry points that take the sender and forward to a matching
 * Receive method, which the server also calls directly for its own player or for bots. Zombie mode
 * reuses dead zombie characters from a pool; PlayerInfo holds per-player data with a small XML
 * form.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using UnityEngine;
using System.Security;
 
/// <summary>
/// Reached through the static instance, which Awake sets and OnDestroy clears, so only the most
/// recently awoken controller is reachable.
/// </summary>
public class NetworkController : MonoBehaviour
{
	/// <summary>
	/// Becomes true once Start has run.
	/// </summary>
	public bool ready = false;
	public bool dedicatedServer = false;
	
	public GameObject playerPrefab;
	public GameObject receiverPrefab;
	public GameObject botControllerPrefab;
	
	/// <summary>
	/// Objects rewound by SimulateGameAtTime. AddSpawnedCharacter adds to this list and to
	/// spawnedCharacters, whereas AddPlayerCharacter and AddZombieCharacter add only to
	/// spawnedCharacters.
	/// </summary>
	public List<DynamicNetworkObject> networkedObjects = new List<DynamicNetworkObject>();
	/// <summary>
	/// Every character object on this peer, whether in play or parked. Uid and owner lookups scan
	/// it in order and return the first match.
	/// </summary>
	public List<CharacterBase> spawnedCharacters = new List<CharacterBase>();
	/// <summary>
	/// Server-side roster of humans and bots, including the host. Bots share the server's
	/// NetworkPlayer, so a lookup by that NetworkPlayer returns whichever of those entries comes
	/// first.
	/// </summary>
	public List<PlayerInfo> connectedPlayers = new List<PlayerInfo>();
	/// <summary>
	/// Remote clients that have sent RequestGameStart. While it is empty, the server refreshes its
	/// own heartbeat time.
	/// </summary>
	public List<NetworkPlayer> readiedPlayers = new List<NetworkPlayer>();
	
	public static NetworkController instance;
	
	/// <summary>
	/// Overwritten on clients by AcceptGameStartRequest. ReceiveClientInputReload uses it to decide
	/// whether the server runs the reload itself.
	/// </summary>
	public NetworkSyncType syncType = NetworkSyncType.NON_AUTHORITATIVE;
	
	public string playerPrefabName;
	/// <summary>
	/// Parking spot for characters that exist but are not in play: new characters are created here
	/// and reset ones are moved back here.
	/// </summary>
	public Vector3 disabledCharacterPosition = new Vector3(-99999f,-99999f,-99999f);
	
	/// <summary>
	/// Per-peer flag, so the first-spawn menu appears once and every later call shows the respawn
	/// menu.
	/// </summary>
	public bool firstSpawn = true;
	
	/// <summary>
	/// Seconds without a heartbeat before the lag indicator shows; past hardHeartbeatLimit the hard
	/// flag is set as well. Both are checked only once every heartbeatRate seconds.
	/// </summary>
	public float softHeartbeatLimit = 4;
	public float hardHeartbeatLimit = 8;
	public bool hardHeartbeatLimitReached = false;
	/// <summary>
	/// -1 means no heartbeat yet. With the default limits, the lag indicator appears on the first
	/// check after Time.time passes 3 (3 - (-1) = 4), unless a heartbeat has arrived by then.
	/// </summary>
	public float lastReceivedHeartbeatTime = -1;
	public float heartbeatRate = 1.5f;
	
	/// <summary>
	/// Selects team assignment, skin and respawn rules; only NORMAL and ZOMBIE have branches here.
	/// </summary>
	public NetworkGameType networkGameType;
	
	public GameObject zombiePrefab;
	public GameObject zombieBotControllerPrefab;
	
	/// <summary>
	/// Dead zombie characters kept for reuse. AddZombie takes index 0 and PoolZombie appends, so
	/// reuse is first-in first-out.
	/// </summary>
	public List<CharacterBase> zombiePool = new List<CharacterBase>();
	
	void Awake()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		ready = true;
	}
	
	void OnDestroy()
	{
		instance = null;
	}
	
	/// <summary>
	/// Starts networking for this peer: the server first registers lobby players and bots, then
	/// every peer starts the endless heartbeat loop.
	/// </summary>
	public void StartController()
	{
		if (Network.isServer)
		{
			OnServerInitialized();
		}
		StartCoroutine(SendHeartbeat());
	}
	
	/// <summary>
	/// Registers each lobby player listed by MultiplayerGameManager. For the host's own entry it
	/// also sets the local client info and runs the spawn-menu path directly, the same path
	/// RequestGameStart gives remote clients.
	/// </summary>
	void OnServerInitialized()
	{
		if (MultiplayerGameManager.instance != null)
		{
			GameNotificationDisplay.SendNotification("Server Created!");
			foreach (MPPlayerInfo info in MultiplayerGameManager.instance.connectedPlayers)
			{
				PlayerInfo newInfo = AddPlayer(info);
				if (info.player == Network.player)
				{
					NetworkClientController.instance.SetPlayerInfo(newInfo);
					ReceiveGameStartRequest(NetworkClientController.instance.interpolationTime, Network.player);
				}
			}
			
			//a bot match fills the chosen player count with bots
			while (MultiplayerGameManager.instance.botMatch && connectedPlayers.Count < MultiplayerGameManager.instance.settings.maxPlayers)
			{
				// Example: maxPlayers 8 with 3 lobby players adds 5 bots; each AddBot grows
				// connectedPlayers by one, which is what ends the loop.
				AddBot();
			}
		}
	}
	
	
	/// <summary>
	/// Runs forever once started. Every heartbeatRate seconds it pings the other side and updates
	/// the lag indicator from the age of the last heartbeat received. Clients ping only the server,
	/// and the server pings every client.
	/// </summary>
	public IEnumerator SendHeartbeat()
	{
		while (true)
		{
			//Client sends to server only
			if (Network.isClient)
			{
				networkView.RPC("ReceiveHeartbeat", RPCMode.Server);
			}
			else
			{
				networkView.RPC("ReceiveHeartbeat", RPCMode.Others);
			}
			
			//server records its own heartbeat time
			if (Network.isServer && readiedPlayers.Count == 0)
			{
				lastReceivedHeartbeatTime = Time.time;
			}
			
			// Example with the defaults: last heartbeat at 10s and a check at 15s gives 5 > 4, so
			// lag shows but the hard flag stays false. A check at 19s gives 9 > 8 and sets it.
			if (Time.time - lastReceivedHeartbeatTime > softHeartbeatLimit)
			{
				HUDController.instance.ShowLagIndicator();
				
				if (Time.time - lastReceivedHeartbeatTime > hardHeartbeatLimit)
				{
					hardHeartbeatLimitReached = true;
				}
				else
				{
					hardHeartbeatLimitReached = false;
				}
			}
			else
			{
				hardHeartbeatLimitReached = false;
				HUDController.instance.HideLagIndicator();
			}
			
			yield return new WaitForSeconds(heartbeatRate);
		}
	}
	
	/// <summary>
	/// On the server this records the latest heartbeat from any client, not a separate time per
	/// client.
	/// </summary>
	[RPC] public void ReceiveHeartbeat()
	{
		lastReceivedHeartbeatTime = Time.time;
	}
	
	/// <summary>
	/// Server-side registration of a lobby player. It picks a team, hides existing client receivers
	/// from the newcomer, announces the join, adds the entry and sends a buffered
	/// AddPlayerCharacter with a fresh view ID. Returns null without adding when that NetworkPlayer
	/// is already listed.
	/// </summary>
	public PlayerInfo AddPlayer(MPPlayerInfo player)
	{
		PlayerInfo info = new PlayerInfo();
		info.player = player.player;
		info.name = player.name;
		info.uid = player.uid;
		// Any other game type leaves team at its default value.
		if (networkGameType == NetworkGameType.NORMAL)
		{
			info.team = FindOpenTeam();
		}
		else if (networkGameType == NetworkGameType.ZOMBIE)
		{
			info.team = Team.GOOD;
		}
		
		//disable spawning otherwise clients spawn the new character into the level before the client is ready to receive it, and the simulation breaks
		foreach (PlayerInfo existingInfo in connectedPlayers)
		{
			if (existingInfo.player != Network.player && existingInfo.receiver != null)
			{
				existingInfo.receiver.networkView.SetScope(player.player, false);
			}
			
			if (existingInfo.player == info.player)
			{
				Debug.LogError("TRIED TO ADD PLAYER THAT ALREADY EXISTS: " + info.uid + " : " + info.name);
				return null;
			}
		}
		
		// Unbuffered, so only peers connected at this moment see the join message.
		networkView.RPC("SendNetworkNotification", RPCMode.All, info.name + " joined the game.");
		
		connectedPlayers.Add(info);
		
		NetworkViewID allocatedViewID = Network.AllocateViewID();
		// AllBuffered keeps this call for peers that connect later, so they also create the
		// character with the same view ID.
		networkView.RPC("AddPlayerCharacter", RPCMode.AllBuffered, info.player, info.uid, allocatedViewID);
		
		return info;
	}
	
	/// <summary>
	/// Clears the player's ready state and roster entry. It then removes the character's buffered
	/// RPCs and sends a buffered RemovePlayerCharacter, so every peer, including later ones,
	/// destroys that character.
	/// </summary>
	public void RemovePlayer(MPPlayerInfo player)
	{
		// Removing a player that was never readied leaves the list unchanged.
		readiedPlayers.Remove(player.player);
		PlayerInfo info = GetInfoForPlayer(player.player);
		if (info != null)
		{
			networkView.RPC("SendNetworkNotification", RPCMode.All, info.name + " left the game.");
			connectedPlayers.Remove(info);
			UnityEngine.Object.Destroy(info.networkContainer);
		}
		
		if (info == null) return;
		
		CharacterBase chara = GetCharacterForUID(info.uid);
		//Remove all of this players netview RPCS
		Network.RemoveRPCs(chara.gameObject.networkView.viewID);
		networkView.RPC("RemovePlayerCharacter", RPCMode.AllBuffered, info.uid);
	}
	
	/// <summary>
	/// Runs on every peer. It instantiates the character at the parking position and gives its
	/// NetworkView the server-allocated ID, so RPCs aimed at it reach the same object everywhere.
	/// It then records owner and uid.
	/// </summary>
	[RPC] public void AddPlayerCharacter(NetworkPlayer networkPlayer, int uid, NetworkViewID viewID)
	{
		GameObject playerObject = (GameObject)Instantiate(playerPrefab, disabledCharacterPosition, transform.rotation);
		CharacterBase character = playerObject.GetComponent<CharacterBase>();
		NetworkView netView = playerObject.GetComponent<NetworkView>();
		
		netView.viewID = viewID;
		
		character.SetPlayerOwner(networkPlayer, uid);
		
		spawnedCharacters.Add(character);
	}
	
	[RPC] public void RemovePlayerCharacter(int uid)
	{
		// Destroys the character on every peer and drops it from spawnedCharacters; it arrives as
		// a buffered call from RemovePlayer.
		CharacterBase character = GetCharacterForUID(uid);
		spawnedCharacters.Remove(character);
		Destroy(character.gameObject);
	}
	
	/// <summary>
	/// Unbuffered call that moves the character back to the parking position and resets it; it
	/// stays in spawnedCharacters for its next spawn.
	/// </summary>
	[RPC] public void ResetPlayerCharacter(int uid)
	{
		CharacterBase character = GetCharacterForUID(uid);
		character.transform.position = disabledCharacterPosition;
		character.ResetCharacter();
	}
	
	/// <summary>
	/// Puts a newcomer on the side with fewer members; entries whose team is not GOOD count toward
	/// the other side. Example: 3 GOOD and 2 others gives BAD, and 2 and 2 picks at random. Games
	/// without teams always get GOOD.
	/// </summary>
	public Team FindOpenTeam()
	{
		if (GameController.instance.teamGame == true)
		{
			int redPlayers = 0;
			int bluePlayers = 0;

			foreach (PlayerInfo info in connectedPlayers)
			{
				if (info.team == Team.GOOD)
				{
					redPlayers++;
				}
				else
				{
					bluePlayers++;
				}
			}

			if (redPlayers > bluePlayers)
			{
				return Team.BAD;
			}
			else if (bluePlayers > redPlayers)
			{
				return Team.GOOD;
			}
			//if teams are even, choose team randomly
			else
			{
				// Random.Range with int bounds excludes the upper bound, so this yields 0 or 1
				// with equal odds.
				return (Random.Range(0, 2) == 0) ? Team.GOOD : Team.BAD;
			}
		}
		else
		{
			return Team.GOOD;
		}
	}
	
	/// <summary>
	/// Server only. Creates a bot entry owned by the server's NetworkPlayer with its own controller
	/// object, has every peer build its character, and spawns it at once with a random loadout.
	/// Does nothing on a client.
	/// </summary>
	public void AddBot()
	{
		if (Network.isServer)
		{
			PlayerInfo info = new PlayerInfo();
			info.player = Network.player;
			info.uid = MPPlayerInfo.GetNewUID();
			info.name = NameGenerator.GetRandomName();
			info.bot = true;
			info.networkContainer = (GameObject)Instantiate(botControllerPrefab);
			info.botController = info.networkContainer.GetComponent<NetworkBotController>();
			info.team = FindOpenTeam();

			connectedPlayers.Add(info);

			networkView.RPC("AddPlayerCharacter", RPCMode.AllBuffered, Network.player, info.uid, Network.AllocateViewID());
			
			SpawnPlayerRandomConfig(info.uid);
		}
	}
	
	/// <summary>
	/// Called from RequestGameStart and expects the sender's PlayerInfo to exist already. It
	/// creates a receiver object that uses the client's own view ID, then hides it from every other
	/// remote client. The host and the owning client keep it in scope.
	/// </summary>
	public void SetClientViewID(NetworkViewID id)
	{
		PlayerInfo info = GetInfoForPlayer(id.owner);
		info.networkContainer = (GameObject)Instantiate(receiverPrefab);
		info.receiver = info.networkContainer.GetComponent<NetworkClientReceiver>();
		info.receiver.networkView.viewID = id;
		
		
		//disable spawning otherwise clients spawn the new character into the level before the client is ready to receive it, and the simulation breaks
		foreach (PlayerInfo existingInfo in connectedPlayers)
		{
			if (existingInfo.player != Network.player && existingInfo.player != info.player)
			{
				info.receiver.networkView.SetScope(existingInfo.player, false);
			}
		}
	}
	
	/// <summary>
	/// Linear search that returns the first entry with that NetworkPlayer, or null.
	/// </summary>
	public PlayerInfo GetInfoForPlayer(NetworkPlayer player)
	{
		foreach (PlayerInfo info in connectedPlayers)
		{
			if (info.player == player) return info;
		}
		
		return null;
	}
	
	public PlayerInfo GetInfoForUID(int uid)
	{
		foreach (PlayerInfo info in connectedPlayers)
		{
			if (info.uid == uid) return info;
		}
		
		return null;
	}
	
	//a uid's RPCs are taken only from the player it belongs to (bots belong to the server)
	public bool IsPlayerUID(NetworkPlayer player, int uid)
	{
		PlayerInfo info = GetInfoForUID(uid);
		return info != null && info.player == player;
	}
	
	/// <summary>
	/// The entry to rename is chosen from the RPC sender, so a client can rename only its own
	/// entry.
	/// </summary>
	[RPC] public void SendUpdatedPlayerInfo(string playerName, NetworkMessageInfo info)
	{
		UpdatePlayerInfo(playerName, info.sender);
	}
	
	/// <summary>
	/// Does nothing when the player has no entry. Otherwise it renames the entry and has the
	/// player's character broadcast the new name to all peers.
	/// </summary>
	public void UpdatePlayerInfo(string playerName, NetworkPlayer player)
	{
		PlayerInfo info = GetInfoForPlayer(player);
		
		if (info != null)
		{
			info.name = playerName;
			
			//Let all clients know the new update
			CharacterBase chara = GetCharacterForPlayer(info.player);
			chara.networkView.RPC("UpdateName", RPCMode.All, info.name);
		}
	}
	
	/// <summary>
	/// Server handler for a client that is ready to play. It marks the client readied, builds its
	/// receiver and starts its spawn flow. It then replies to that client alone with its serialized
	/// info, the sync mode and the match settings. In normal games the current short scores go to
	/// every peer.
	/// </summary>
	[RPC] public void RequestGameStart(NetworkViewID id, float interpTime, NetworkMessageInfo info)
	{	
		readiedPlayers.Add(info.sender);
		
		SetClientViewID(id);
		
		ReceiveGameStartRequest(interpTime, info.sender);		
		
		//let all clients connecting know what type of game sync were doing
		int gameSyncType = (syncType == NetworkSyncType.AUTHORITATIVE) ? 0 : 1;
		
		PlayerInfo playerInfo = GetInfoForPlayer(info.sender);
		
		// Settings text travels as UTF-8 bytes and is decoded the same way in
		// AcceptGameStartRequest.
		byte[] settingsBytes = Encoding.UTF8.GetBytes(GameController.instance.settings.Serialize());
		
		networkView.RPC("AcceptGameStartRequest", info.sender, playerInfo.Serialize(), gameSyncType, settingsBytes);
		
		if (networkGameType == NetworkGameType.NORMAL)
		{
			networkView.RPC("ReceiveNetworkShortGameScores", RPCMode.All, GameController.instance.GetSerializedShortScores());
		}
	}
	
	/// <summary>
	/// Acts only while the player's character is not spawned. It stores the interpolation time when
	/// an entry exists, then shows the spawn menu: by direct call for the host and by RPC for
	/// anyone else.
	/// </summary>
	public void ReceiveGameStartRequest(float interpTime, NetworkPlayer player)
	{
		CharacterBase chara = GetCharacterForPlayer(player);
		if (!chara.spawned)
		{
			PlayerInfo info = GetInfoForPlayer(player);
			//this will be null for the local player as its the first thing to be saved when creating the networkContainer
			if (info != null)
			{
				info.interpolationTime = interpTime;
			}
	
			if (player != Network.player)
			{
				networkView.RPC("ShowSpawnMenu", player);
			}
			else
			{
				ReceiveShowSpawnMenu();
			}
		}
	}
	
	/// <summary>
	/// Client side of the handshake. It stores its own player info, applies the server's settings
	/// and sync mode, then tells the client controller the start was accepted.
	/// </summary>
	[RPC] public void AcceptGameStartRequest(string serializedInfo, int gameSyncType, byte[] settingsBytes)
	{
		string settingsString = Encoding.UTF8.GetString(settingsBytes);
		print("RECEIVED GAME SETTINGS: "+settingsString);
		
		NetworkClientController.instance.SetPlayerInfo(PlayerInfo.Deserialize(serializedInfo));
		
		GameSettings settings = GameSettings.Deserialize(settingsString);
		GameController.instance.SetClientSettings(settings);
		
		syncType = (gameSyncType == 1) ? NetworkSyncType.NON_AUTHORITATIVE : NetworkSyncType.AUTHORITATIVE;
		
		NetworkClientController.instance.GameStartAccepted();
	}
	
	[RPC] public void ShowSpawnMenu()
	{
		ReceiveShowSpawnMenu();
	}
	
	/// <summary>
	/// Shared by the ShowSpawnMenu RPC and by direct calls on the host.
	/// </summary>
	public void ReceiveShowSpawnMenu()
	{
		if (firstSpawn == true)
		{
			firstSpawn = false;
			NetworkClientController.instance.ShowFirstSpawnMenu();
		}
		else
		{
			NetworkClientController.instance.ShowRespawnMenu();
		}
	}
	
	/// <summary>
	/// The entry to update is chosen from the RPC sender; unknown senders are ignored.
	/// </summary>
	[RPC] public void SendUpdatedInterpTime(float interpTime, NetworkMessageInfo info)
	{
		ReceiveUpdatedInterpTime(interpTime, info.sender);
	}
	
	public void ReceiveUpdatedInterpTime(float interpTime, NetworkPlayer player)
	{
		PlayerInfo info = GetInfoForPlayer(player);
		if (info != null)
		{
			info.interpolationTime = interpTime;
		}
	}
	
	/// <summary>
	/// Spawn request from a client; it is ignored unless the uid belongs to the sender.
	/// </summary>
	[RPC] public void RequestSpawn(int playerUID, string serializedParams, NetworkMessageInfo rpcInfo)
	{
		if (IsPlayerUID(rpcInfo.sender, playerUID))
		{
			ReceiveRequestSpawn(playerUID, serializedParams);
		}
	}
	
	/// <summary>
	/// Builds the final spawn parameters. The client's loadout is kept, but uid and name come from
	/// the server's entry, and skin (plus team in team games) is chosen here. Logs and refuses when
	/// the character is already spawned. Bots reach this directly through SpawnPlayerRandomConfig.
	/// </summary>
	public void ReceiveRequestSpawn(int playerUID, string serializedParams)
	{
		CharacterBase chara = GetCharacterForUID(playerUID);
		if (chara.spawned == true)
		{
			Debug.LogError("PLAYER: "+playerUID+" REQUESTED A SPAWN WHILE THEY HAD A LIVE PLAYER");
			return;
		}
		
		PlayerInfo info = GetInfoForUID(playerUID);
		
		CharacterParams charParams = CharacterParams.Deserialize(serializedParams);
		charParams.uid = playerUID;
		charParams.name = info.name;
		
		if (networkGameType == NetworkGameType.NORMAL)
		{
			if (GameController.instance.teamGame == true)
			{
				charParams.team = info.team;

				if (info.team == Team.BAD)
				{
					charParams.skinType = CharacterSkinType.BAD;
				}
				else
				{
					charParams.skinType = CharacterSkinType.GOOD;
				}
			}
			else
			{
				// Without teams the skin is a coin flip, and the team keeps whatever value was
				// deserialized.
				charParams.skinType = (Random.Range(0, 2) == 0) ? CharacterSkinType.GOOD : CharacterSkinType.BAD;
			}
		}
		else if (networkGameType == NetworkGameType.ZOMBIE)
		{
			// Zombie games set only the skin from the entry's team: players are added as GOOD and
			// zombies as BAD.
			if (info.team == Team.BAD)
			{
				charParams.skinType = CharacterSkinType.BAD;
			}
			else
			{
				charParams.skinType = CharacterSkinType.GOOD;
			}
		}
		
		SpawnPlayer(charParams);
	}
	
	/// <summary>
	/// Picks a spawn point and sends a buffered SpawnCharacter on the character's own networkView,
	/// so peers that join later also see it in play until its buffered RPCs are removed. In normal
	/// games it does nothing while the match is not running.
	/// </summary>
	public void SpawnPlayer(CharacterParams characterParams)
	{
		if (networkGameType == NetworkGameType.NORMAL && GameController.instance.running == false) //no spawning when match isnt running
		{
			return;
		}
		
		PlayerInfo info = GetInfoForUID(characterParams.uid);
		SpawnPoint sp = SpawnManager.instance.RequestSpawnPoint();
		CharacterBase chara = GetCharacterForUID(info.uid);
		
		chara.networkView.RPC("SpawnCharacter", RPCMode.AllBuffered, sp.transform.position, characterParams.Serialize());
	}
	
	/// <summary>
	/// Server-side death handling. It clears the character's buffered RPCs so late joiners do not
	/// replay the old spawn, then parks the character on every peer. Only in a running normal game
	/// does it respawn bots at once with a random loadout or show humans the respawn menu.
	/// </summary>
	public void KillPlayer(int playerUID)
	{
		PlayerInfo info = GetInfoForUID(playerUID);
		CharacterBase chara = GetCharacterForUID(playerUID);
		
		//Remove all of this players netview RPCS
		Network.RemoveRPCs(chara.gameObject.networkView.viewID);
		
		networkView.RPC("ResetPlayerCharacter", RPCMode.All, playerUID);
		
		if (networkGameType == NetworkGameType.NORMAL && GameController.instance.running == true)
		{
			//do local reset if bot
			if (info.bot == true)
			{
				SpawnPlayerRandomConfig(playerUID);
			}
			else
			{
				//do respawn if player
				if (info.player == Network.player)
				{
					ReceiveShowSpawnMenu();
				}
				else
				{
					networkView.RPC("ShowSpawnMenu", info.player);
				}
			}
		}
	}
	
	/// <summary>
	/// Random bot loadout: one main weapon and one side arm, each with one random addon, plus an
	/// optional head item and an optional torso item.
	/// </summary>
	public void SpawnPlayerRandomConfig(int playerUID)
	{
		CharacterParams charParams = new CharacterParams();
		GunParams[] gunParamsList = new GunParams[2];
		gunParamsList[0].gun = Globals.MAIN_WEAPONS[Random.Range(0, Globals.MAIN_WEAPONS.Length)];
		gunParamsList[0].addons = new string[] { Globals.WEAPON_ADDONS[Random.Range(0, Globals.WEAPON_ADDONS.Length)] };
		gunParamsList[1].gun = Globals.SIDE_ARMS[Random.Range(0, Globals.SIDE_ARMS.Length)];
		gunParamsList[1].addons = new string[] { Globals.WEAPON_ADDONS[Random.Range(0, Globals.WEAPON_ADDONS.Length)] };

		List<string> equipment = new List<string>();

		// Range(-1, n) yields -1 to n-1, and -1 means no item; with 4 head items there is a 1 in 5
		// chance of none.
		int rand = Random.Range(-1, Globals.HEAD_ITEMS.Length);
		if (rand >= 0)
		{
			equipment.Add(Globals.HEAD_ITEMS[rand]);
		}

		rand = Random.Range(-1, Globals.TORSO_ITEMS.Length);
		if (rand >= 0)
		{
			equipment.Add(Globals.TORSO_ITEMS[rand]);
		}

		charParams.weapons = gunParamsList;
		charParams.items = equipment.ToArray();
		
		// Goes through the same server path as a client request, so the skin and team rules apply
		// to bots too.
		ReceiveRequestSpawn(playerUID, charParams.Serialize());
	}
	
	/// <summary>
	/// Keeps both lists in step; RemoveSpawnedCharacter undoes it.
	/// </summary>
	public void AddSpawnedCharacter(CharacterBase character)
	{
		networkedObjects.Add(character);
		spawnedCharacters.Add(character);
	}
	
	public void RemoveSpawnedCharacter(CharacterBase character)
	{
		spawnedCharacters.Remove(character);
		networkedObjects.Remove(character);
	}
	
	/// <summary>
	/// Broadcasts the event and the refreshed short scores to all peers. In normal games nothing is
	/// sent while the match is not running.
	/// </summary>
	public void SendGameEvent(GameEvent gameEvent)
	{
		if (networkGameType == NetworkGameType.NORMAL && GameController.instance.running == false)
		{
			return;
		}
		
		networkView.RPC("ReceiveNetworkGameEvent", RPCMode.All, gameEvent.Serialize());
		networkView.RPC("ReceiveNetworkShortGameScores", RPCMode.All, GameController.instance.GetSerializedShortScores());
	}
	
	/// <summary>
	/// Only normal games pass events on to GameController; in other modes the event is dropped.
	/// </summary>
	[RPC] public void ReceiveNetworkGameEvent(string serializedGameEvent)
	{
		if (networkGameType == NetworkGameType.NORMAL)
		{
			GameController.instance.ReceiveGameEvent(GameEvent.Deserialize(serializedGameEvent));
		}
	}
	
	/// <summary>
	/// On the server, every listed player is killed (see KillPlayer for what follows), and bots
	/// also lose their controller objects. Every peer then shows the end screen.
	/// </summary>
	public void EndGame(MPGameResults gameResults)
	{
		//Kill all players
		if (Network.isServer)
		{
			foreach (PlayerInfo info in connectedPlayers)
			{
				KillPlayer(info.uid);
				
				if (info.bot == true)
				{
					Destroy(info.networkContainer);
					Destroy(info.botController);
				}
			}
		}
		
		HUDController.instance.ShowEndGame(gameResults);
	}
	
	/// <summary>
	/// Moves every networked object except ignoredObject to its state at the given time.
	/// RestoreGameToCurrentTime undoes this for the same set, so the two are meant to be called as
	/// a pair with the same ignoredObject.
	/// </summary>
	public void SimulateGameAtTime(float time, DynamicNetworkObject ignoredObject)
	{
		foreach (DynamicNetworkObject networkedObject in networkedObjects)
		{
			if (networkedObject != ignoredObject)
			{
				networkedObject.SimulateAtTime(time);
			}
		}
	}
	
	public void RestoreGameToCurrentTime(DynamicNetworkObject ignoredObject)
	{
		foreach (DynamicNetworkObject networkedObject in networkedObjects)
		{
			if (networkedObject != ignoredObject)
			{
				networkedObject.RestoreToCurrentTime();
			}
		}
	}
	
	/// <summary>
	/// Movement and aim arrive as x and z only and are rebuilt with y = 0. The command is stamped
	/// with the RPC send time, converted by NetworkTimeSync, and handed to the first character the
	/// sender owns.
	/// </summary>
	[RPC] public void SendClientInput(int cID, float mX, float mZ, float aX, float aZ, bool firing, NetworkMessageInfo info)
	{	
		ClientInputCommand command = new ClientInputCommand();
		
		command.commandID = cID;
		command.moveDirection = new Vector3(mX, 0, mZ);
		command.aimDirection = new Vector3(aX, 0, aZ);
		command.firing = firing;
		command.time = NetworkTimeSync.ConvertTimestamp(info.timestamp);
		
		foreach (CharacterBase character in spawnedCharacters)
		{
			if (character.owner == info.sender)
			{
				//make sure were not adding old data if we receive out of order data
				if (character.previousClientCommands[0].commandID < command.commandID)
				{
					// Equal IDs also fail the strict check, so a repeated command is dropped.
					character.ReceiveClientInput(command);
				}
				// Only the sender's first character is considered.
				break;
			}
		}
	}
	
	/// <summary>
	/// Reload request; it is ignored unless the uid belongs to the sender.
	/// </summary>
	[RPC] public void SendClientInputReload(int playerUID, NetworkMessageInfo info)
	{
		if (IsPlayerUID(info.sender, playerUID))
		{
			ReceiveClientInputReload(playerUID);
		}
	}
	
	public void ReceiveClientInputReload(int playerUID)
	{
		CharacterBase chara = GetCharacterForUID(playerUID);
		
		if (chara != null)
		{
			//the server needs to re-call the function
			if (syncType == NetworkSyncType.AUTHORITATIVE)
			{
				chara.shooter.Reload();
				chara.networkView.RPC("StartReloadNetwork", RPCMode.Others); //no details needed
			}
			//The server just needs to rebroadcast the information
			else
			{
				chara.networkView.RPC("StartReloadNetwork", RPCMode.All);
			}
		}
	}
	
	/// <summary>
	/// Weapon-switch request; it is ignored unless the uid belongs to the sender.
	/// </summary>
	[RPC] public void SendClientInputSwitchWeapons(int weaponIndex, int playerUID, NetworkMessageInfo info)
	{
		if (IsPlayerUID(info.sender, playerUID))
		{
			ReceiveClientInputSwitchWeapons(weaponIndex, playerUID);
		}
	}
	
	public void ReceiveClientInputSwitchWeapons(int weaponIndex, int playerUID)
	{
		CharacterBase chara = GetCharacterForUID(playerUID);

		if (chara != null)
		{
			chara.gunManager.SwitchGun(weaponIndex);
		}
	}
	
	[RPC] public void SendNetworkNotification(string message)
	{
		GameNotificationDisplay.SendNotification(message);
	}
	
	public void SendNetworkChat(string fromName, string message)
	{
		networkView.RPC("ReceiveNetworkChat", RPCMode.All, fromName, message);
	}
	
	/// <summary>
	/// Team chat still goes to every peer; each receiver decides how to show it from the team
	/// string.
	/// </summary>
	public void SendNetworkChatTeam(string fromName, string message, string team)
	{
		networkView.RPC("ReceiveNetworkChatTeam", RPCMode.All, fromName, message, team);
	}
	
	/// <summary>
	/// Shown only when the local hideChat setting is off.
	/// </summary>
	[RPC] public void ReceiveNetworkChat(string fromName, string message)
	{
		if (GameDataManager.instance.GetSettingBool("hideChat") == false)
		{
			GameNotificationDisplay.SendChat(message, fromName);
		}
	}
	
	[RPC] public void ReceiveNetworkChatTeam(string fromName, string message, string team)
	{
		if (GameDataManager.instance.GetSettingBool("hideChat") == false)
		{
			// The last argument is true when the sender's team string differs from this peer's
			// team.
			GameNotificationDisplay.SendTeamChat(message, fromName, team != NetworkClientController.instance.team.ToString());
		}
	}
	
	[RPC] public void RequestClientGameScores(NetworkMessageInfo info) //client requesting game scores from server
	{
		ReceiveRequestClientGameScores(info.sender);
	}
	
	/// <summary>
	/// Builds one ScoreData per roster entry, in roster order. Ping is 0 for bots, which share the
	/// server's NetworkPlayer, and team is filled in only for team games. The host gets the result
	/// by direct call; anyone else gets it by RPC sent to the requester alone.
	/// </summary>
	public void ReceiveRequestClientGameScores(NetworkPlayer requester)
	{
		ScoreData[] scoreData = new ScoreData[connectedPlayers.Count];
		for (int i = 0; i < connectedPlayers.Count; i++)
		{
			PlayerInfo playerInfo = connectedPlayers[i];
			
			ScoreData sd = new ScoreData();
			sd.name = playerInfo.name;
			sd.score = playerInfo.score.ToString();
			sd.kills = playerInfo.kills.ToString();
			sd.deaths = playerInfo.deaths.ToString();
			sd.ping = (playerInfo.bot == true) ? 0 : Network.GetAveragePing(playerInfo.player);
			
			if (GameController.instance.teamGame == true)
			{
				sd.useTeam = true;
				sd.team = playerInfo.team;
			}
			
			scoreData[i] = sd;
		}
		
		if (requester != Network.player)
		{
			networkView.RPC("ReceiveNetworkGameScores", requester, ScoreData.SerializeScores(scoreData));
		}
		else
		{
			NetworkClientController.instance.ReceiveGameScores(ScoreData.SerializeScores(scoreData));
		}
	}
	
	[RPC] public void ReceiveNetworkGameScores(string scores) // client receiving game scores from server
	{
		NetworkClientController.instance.ReceiveGameScores(scores);
	}
	
	[RPC] public void ReceiveNetworkShortGameScores(string scores) //server sending short game scores to all clients
	{
		NetworkClientController.instance.ReceiveShortGameScores(scores);
	}
	
	[RPC] public void ReceiveFlashExplosion(Vector3 position, int fromUID)
	{
		NetworkClientController.instance.ReceiveFlashExplosion(position);
	}
	
	/// <summary>
	/// Returns the first character owned by that NetworkPlayer. For the server's NetworkPlayer,
	/// that is whichever of the host's and the bots' characters was added first.
	/// </summary>
	public CharacterBase GetCharacterForPlayer(NetworkPlayer player)
	{
		foreach (CharacterBase character in spawnedCharacters)
		{
			if (character.owner == player) return character;
		}
		
		return null;
	}
	
	public CharacterBase GetCharacterForUID(int playerUID)
	{
		foreach (CharacterBase character in spawnedCharacters)
		{
			if (character.uid == playerUID) return character;
		}
		
		return null;
	}
	
	
	//ZOMBIE GAME
	//manages creating new zombies, moving the same zombie to a new spawn, and caching dead zombies for later use
	
	public void AddZombie()
	{
		if (Network.isServer)
		{
			if (zombiePool.Count == 0)
			{
				PlayerInfo info = new PlayerInfo();
				info.player = Network.player;
				info.uid = MPPlayerInfo.GetNewUID();
				info.name = NameGenerator.GetRandomName();
				info.bot = true;
				info.networkContainer = (GameObject)Instantiate(zombieBotControllerPrefab);
				info.botController = info.networkContainer.GetComponent<NetworkBotController>();
				info.team = Team.BAD;
				
				connectedPlayers.Add(info);
				
				networkView.RPC("AddZombieCharacter", RPCMode.AllBuffered, Network.player, info.uid, Network.AllocateViewID());
				
				SpawnZombie(info.uid);
			}
			else
			{
				CharacterBase zombie = zombiePool[0];
				zombiePool.RemoveAt(0);
				SpawnZombie(zombie.uid);
			}
		}
	}
	
	/// <summary>
	/// Same as AddPlayerCharacter but with the zombie prefab.
	/// </summary>
	[RPC] public void AddZombieCharacter(NetworkPlayer networkPlayer, int uid, NetworkViewID viewID)
	{
		GameObject playerObject = (GameObject)Instantiate(zombiePrefab, disabledCharacterPosition, transform.rotation);
		CharacterBase character = playerObject.GetComponent<CharacterBase>();
		NetworkView netView = playerObject.GetComponent<NetworkView>();
		
		netView.viewID = viewID;
		
		character.SetPlayerOwner(networkPlayer, uid);
		
		spawnedCharacters.Add(character);
	}
	
	/// <summary>
	/// Moves the zombie in at a zombie spawn point through a buffered SpawnCharacter with empty
	/// params, then reports it to TestZombieGame.
	/// </summary>
	public void SpawnZombie(int uid)
	{
		PlayerInfo info = GetInfoForUID(uid);
		SpawnPoint sp = ZombieSpawnManager.instance.RequestSpawnPoint();
		CharacterBase chara = GetCharacterForUID(info.uid);
		
		//The actual scripts attached to the zombies dictate how they appear, so we don't need to send gun param info on spawn
		chara.networkView.RPC("SpawnCharacter", RPCMode.AllBuffered, sp.transform.position, "");
		
		TestZombieGame.instance.ZombieSpawned(chara);
	}
	
	/// <summary>
	/// Clears the zombie's buffered RPCs, parks it on every peer, puts it in the pool and reports
	/// the kill. Its roster entry and character remain, so AddZombie can spawn it again.
	/// </summary>
	public void KillZombie(int uid)
	{
		CharacterBase chara = GetCharacterForUID(uid);
		
		//Remove all of this players netview RPCS
		Network.RemoveRPCs(chara.gameObject.networkView.viewID);
		
		networkView.RPC("ResetPlayerCharacter", RPCMode.All, uid);
		
		PoolZombie(chara);
		TestZombieGame.instance.ZombieKilled();
		
	}
	
	public void PoolZombie(CharacterBase character)
	{
		zombiePool.Add(character);
	}
}

/// <summary>
/// Per-player record kept in connectedPlayers; only name, uid and team go over the network through
/// Serialize.
/// </summary>
public class PlayerInfo
{
	public string name = "New Player";
	
	public NetworkPlayer player;
		
	public Team team;
	
	public int uid;
	
	public int kills;
	public int deaths;
	public int assists;
	public int captures;
	public int score;
	
	//networking bits
	public GameObject networkContainer;
	public NetworkClientReceiver receiver;
	
	public float interpolationTime = 0.2f;
	
	public bool bot = false;
	public NetworkBotController botController;
	
	/// <summary>
	/// Shared by every PlayerInfo; the post-increment makes the first id handed out 1.
	/// </summary>
	public static int currentUID = 1;
	
	public static int GetNewUID()
	{
		return currentUID++;
	}
	
	/// <summary>
	/// Builds an info element holding name, uid and team. The name is escaped with
	/// SecurityElement.Escape so characters such as &lt; or &amp; survive, and Deserialize reads
	/// the same paths back.
	/// </summary>
	public string Serialize()
	{
		string serializedInfo = "<info>";
		
		serializedInfo += "<name>"+SecurityElement.Escape(name)+"</name>";
		serializedInfo += "<uid>"+uid.ToString()+"</uid>";
		serializedInfo += "<team>"+team.ToString()+"</team>";
				
		serializedInfo += "</info>";
		
		return serializedInfo;
	}
	
	/// <summary>
	/// Parses the form produced by Serialize with external resolution turned off; a missing element
	/// or a non-numeric uid throws. Any team text other than GOOD's name becomes BAD, and fields
	/// not in the XML keep their defaults.
	/// </summary>
	public static PlayerInfo Deserialize(string serializedInfo)
	{
		PlayerInfo info = new PlayerInfo();
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(serializedInfo);
		
		info.name = xmlDoc.SelectSingleNode("info/name").InnerText;
		info.uid = int.Parse(xmlDoc.SelectSingleNode("info/uid").InnerText);
		string teamString = xmlDoc.SelectSingleNode("info/team").InnerText;
		
		if (teamString == Team.GOOD.ToString())
		{
			info.team = Team.GOOD;
		}
		else
		{
			info.team = Team.BAD;
		}
		
		return info;
	}
}

/// <summary>
/// Holds one shot's endpoints and damage; the constructor leaves time and id at 0.
/// </summary>
public class NetworkShot
{
	public Vector3 fromPosition;
	public Vector3 toPosition;
	public float damage;
	public float time;
	public int id;
	
	public NetworkShot(Vector3 fromPosition_, Vector3 toPosition_, float damage_)
	{
		fromPosition = fromPosition_;
		toPosition = toPosition_;
		damage = damage_;
	}
}
