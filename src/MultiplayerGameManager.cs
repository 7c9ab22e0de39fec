/*
 * Starts a server for a new match, records its settings and the host as the first connected
 * player, then loads the map through the loading screen. The object survives scene loads, so its
 * player list carries into the match. Unity's network callbacks add and remove players here and
 * pass them on to NetworkController when one exists. QuitGame disconnects and empties the list
 * before going back to the main menu.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lives across scenes: starts the server for a new game, keeps its settings and players, and
/// hands players that connect or leave to NetworkController.
/// </summary>
public class MultiplayerGameManager : MonoBehaviour
{
	public static MultiplayerGameManager instance;

	public bool botMatch = false;
	public MPGameSettings settings;
	public List<MPPlayerInfo> connectedPlayers = new List<MPPlayerInfo>();

	void Awake ()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void CreateGame (MPGameSettings newSettings)
	{
		StartServer(newSettings, false);
		// Only this path lists the host with the master server; bot games stay unregistered.
		MasterServer.RegisterHost(settings.masterServerGameName, settings.gameName, settings.region);
		LoadingScreen.LoadLevel(settings.mapName);
	}

	public void CreateBotGame (MPGameSettings newSettings)
	{
		StartServer(newSettings, true);
		LoadingScreen.LoadLevel(settings.mapName);
	}

	void StartServer (MPGameSettings newSettings, bool bots)
	{
		settings = newSettings;
		botMatch = bots;
		// The host takes one of maxPlayers, so a maxPlayers of 8 allows 7 incoming connections.
		Network.InitializeServer(settings.maxPlayers - 1, settings.port, false);
		connectedPlayers.Clear();
		MPPlayerInfo localPlayer = new MPPlayerInfo();
		localPlayer.player = Network.player;
		localPlayer.name = GameDataManager.playerAlias;
		localPlayer.uid = MPPlayerInfo.GetNewUID();
		connectedPlayers.Add(localPlayer);
	}

	void OnPlayerConnected (NetworkPlayer player)
	{
		MPPlayerInfo info = new MPPlayerInfo();
		info.player = player;
		info.name = "PLAYER " + player;
		info.uid = MPPlayerInfo.GetNewUID();
		connectedPlayers.Add(info);
		if (NetworkController.instance != null)
			NetworkController.instance.AddPlayer(info);
	}

	void OnPlayerDisconnected (NetworkPlayer player)
	{
		MPPlayerInfo info = connectedPlayers.Find(p => p.player == player);
		// A player who is not in the list leaves both this list and NetworkController untouched.
		if (info == null)
			return;
		connectedPlayers.Remove(info);
		if (NetworkController.instance != null)
			NetworkController.instance.RemovePlayer(info);
	}

	public void QuitGame ()
	{
		Network.Disconnect();
		connectedPlayers.Clear();
		Application.LoadLevel(Globals.MAIN_MENU_SCENE_NAME);
	}
}
