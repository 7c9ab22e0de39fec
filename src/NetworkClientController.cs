/*
 * Runs the local player's side of a networked match. At Start it hides the flash overlay, starts
 * NetworkController and, on a client, asks the server to begin with a fresh view ID and its
 * interpolation delay. Each frame it sends the HUD's input to the server. Other calls forward
 * spawn, reload, weapon and score requests, using the static uid taken from the server's
 * PlayerInfo. Incoming scores and flashes update the HUD and the overlay.
 */
using UnityEngine;

/// <summary>
/// The local player's side of an online match: starts NetworkController, shows the spawn menus and
/// sends the player's requests and input to the server.
/// </summary>
public class NetworkClientController : MonoBehaviour
{
	public static NetworkClientController instance;
	public static int uid;

	public CharacterBase character;
	public CameraController cameraController;
	public CharacterParams lastParams;
	public Team team;
	public string playerName;
	public float interpolationTime = 0.1f;
	public bool gameStarted = false;
	public int commandID = 0;

	public GameObject flashOverlay;
	public float flashRadius = 10f;
	public float flashTime = 2f;

	void Awake ()
	{
		instance = this;
	}

	void OnDestroy ()
	{
		instance = null;
	}

	void Start ()
	{
		flashOverlay.SetActiveRecursively(false);
		NetworkController.instance.StartController();
		if (Network.isClient)
			NetworkController.instance.networkView.RPC("RequestGameStart", RPCMode.Server, Network.AllocateViewID(), interpolationTime);
	}

	/// <summary>
	/// Each frame the sticks' command goes to the server.
	/// </summary>
	void Update ()
	{
		ClientInputCommand command = HUDController.instance.ReadInput(++commandID);
		// Only the x and z of each direction are sent, without the command's time.
		NetworkController.instance.networkView.RPC("SendClientInput", RPCMode.Server, command.commandID, command.moveDirection.x, command.moveDirection.z,
			command.aimDirection.x, command.aimDirection.z, command.firing);
	}

	public void SetPlayerInfo (PlayerInfo info)
	{
		uid = info.uid;
		team = info.team;
		playerName = info.name;
	}

	public void GameStartAccepted ()
	{
		gameStarted = true;
	}

	public void ShowFirstSpawnMenu ()
	{
		HUDController.instance.ShowFirstSpawnMenu();
	}

	public void ShowRespawnMenu ()
	{
		HUDController.instance.ShowSpawnMenu();
	}

	public void RequestSpawn ()
	{
		// The chosen loadout is saved to PlayerPrefs before the request, so it persists after the
		// session ends.
		PlayerPrefs.SetString("lastParams", lastParams.Serialize());
		NetworkController.instance.networkView.RPC("RequestSpawn", RPCMode.Server, uid, lastParams.Serialize());
	}

	public void SendInputReload ()
	{
		NetworkController.instance.networkView.RPC("SendClientInputReload", RPCMode.Server, uid);
	}

	public void SendInputSwitchWeapon (int weaponIndex)
	{
		NetworkController.instance.networkView.RPC("SendClientInputSwitchWeapons", RPCMode.Server, weaponIndex, uid);
	}

	public void SendInputThrowGrenade (Vector3 direction)
	{
		if (character != null)
			character.networkView.RPC("ThrowGrenadeNetwork", RPCMode.All, direction);
	}

	public void ReceiveGameScores (string scores)
	{
		string text = "";
		foreach (ScoreData sd in ScoreData.DeserializeScores(scores))
			text += sd.name + "  " + sd.score + "  " + sd.kills + "/" + sd.deaths + "  " + sd.ping + "ms" + (sd.useTeam ? "  " + sd.team : "") + "\n";
		HUDController.instance.inGameMenus.scoreboardText.Text = text.TrimEnd('\n');
	}

	public void RequestGameScores ()
	{
		// The host has no separate server to send an RPC to, so it calls the handler directly with
		// its own player.
		if (Network.isServer)
			NetworkController.instance.ReceiveRequestClientGameScores(Network.player);
		else
			NetworkController.instance.networkView.RPC("RequestClientGameScores", RPCMode.Server);
	}

	public void ReceiveShortGameScores (string scores)
	{
		HUDController.instance.ReceiveShortScores(scores);
	}

	public void ReceiveFlashExplosion (Vector3 position)
	{
		if (character != null && character.spawned && (position - character.transform.position).magnitude <= flashRadius)
		{
			flashOverlay.SetActiveRecursively(true);
			// Each new flash restarts the timer, so the overlay hides flashTime after the latest
			// flash within flashRadius.
			CancelInvoke("HideFlash");
			Invoke("HideFlash", flashTime);
		}
	}

	public void HideFlash ()
	{
		flashOverlay.SetActiveRecursively(false);
	}
}
