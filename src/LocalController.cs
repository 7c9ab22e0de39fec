using System.Collections;
using UnityEngine;

/// <summary>
/// The survival game's local player: the loadout menu first, then the character spawned with it.
/// </summary>
public class LocalController : MonoBehaviour
{
	public static LocalController instance;

	public CharacterParams localCharacterParams;
	public GameObject playerPrefab;
	public CharacterBase character;
	public int commandID = 0;

	void Awake ()
	{
		instance = this;
	}

	void OnDestroy ()
	{
		instance = null;
	}

	IEnumerator Start ()
	{
		// The HUD makes its menus in its own Start, so the loadout menu waits a frame.
		yield return null;
		HUDController.instance.ShowLoadoutMenu();
	}

	void Update ()
	{
		if (character != null)
			character.ReceiveClientInput(HUDController.instance.ReadInput(++commandID));
	}

	public void PauseGame ()
	{
		Time.timeScale = 0;
	}

	public void UnpauseGame ()
	{
		Time.timeScale = 1;
	}

	public void SpawnPlayer ()
	{
		if (character == null)
		{
			character = ((GameObject)Instantiate(playerPrefab)).GetComponent<CharacterBase>();
			character.SetPlayerOwner(Network.player, MPPlayerInfo.GetNewUID());
		}
		character.SpawnCharacter(SpawnManager.instance.RequestSpawnPoint().transform.position, localCharacterParams.Serialize());
		HUDController.instance.SetNewTargetCharacter(character);
		SinglePlayerGameManager.instance.StartGame(character);
	}
}
