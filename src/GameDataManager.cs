using System.Collections;
using UnityEngine;

public delegate void GameDataEventHandler ();

/// <summary>
/// Lives across scenes: the player's id, alias and settings from PlayerPrefs, and the unlock points,
/// owned items and shop prices fetched from the data server.
/// </summary>
public class GameDataManager : MonoBehaviour
{
	public static GameDataManager instance;
	public static string playerAlias = "PLAYER";
	public static PlayerData localPlayerData = new PlayerData();

	public static GameDataEventHandler playerDataUpdateHandler;
	public static GameDataEventHandler receiptValidateSuccessHandler;
	public static GameDataEventHandler receiptValidateFailedHandler;

	void Awake ()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		playerAlias = PlayerPrefs.GetString("alias", playerAlias);
		if (!PlayerPrefs.HasKey("playerID"))
			PlayerPrefs.SetString("playerID", System.Guid.NewGuid().ToString("N"));
		localPlayerData.id = PlayerPrefs.GetString("playerID", "");
	}

	void Start ()
	{
		UpdatePlayerData();
	}

	public bool IsItemOwned (string itemName)
	{
		return localPlayerData.ownedItems.Contains(itemName);
	}

	/// <summary>
	/// The item's price in unlock points, or -1 when the shop does not sell it.
	/// </summary>
	public int GetShopPrice (string itemName)
	{
		int price;
		return localPlayerData.shopPrices.TryGetValue(itemName, out price) ? price : -1;
	}

	/// <summary>
	/// The loadout last spawned with, or null.
	/// </summary>
	public CharacterParams LastUsedParams ()
	{
		string saved = PlayerPrefs.GetString("lastParams", null);
		return saved == null ? null : CharacterParams.Deserialize(saved);
	}

	public bool GetSettingBool (string settingName)
	{
		return PlayerPrefs.GetInt(settingName, 0) == 1;
	}

	public string GetRegion ()
	{
		return PlayerPrefs.GetString("region", "US");
	}

	public void UpdatePlayerData ()
	{
		StartCoroutine(FetchPlayerData());
	}

	/// <summary>
	/// The answer is a line each: points, owned items and "item:price" entries, comma separated.
	/// </summary>
	IEnumerator FetchPlayerData ()
	{
		WWWForm formData = new WWWForm();
		formData.AddField("gc_id", GameSecurity.Encrypt(localPlayerData.id));
		WWW request = new WWW(Globals.DATA_SERVER_ADDRESS_ROOT + Globals.PLAYER_DATA_URL, formData);
		yield return request;

		string[] lines = request.text.Split('\n');
		if (lines.Length < 3)
			yield break;
		localPlayerData.unlockPoints = int.Parse(lines[0]);
		localPlayerData.ownedItems = new System.Collections.Generic.List<string>(lines[1].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
		localPlayerData.shopPrices.Clear();
		foreach (string entry in lines[2].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			string[] pair = entry.Split(':');
			localPlayerData.shopPrices[pair[0]] = int.Parse(pair[1]);
		}
		if (playerDataUpdateHandler != null)
			playerDataUpdateHandler();
	}

	public void ValidateStoreReceipt (string receipt)
	{
		StartCoroutine(SendReceipt(receipt));
	}

	IEnumerator SendReceipt (string receipt)
	{
		WWWForm formData = new WWWForm();
		formData.AddField("gc_id", GameSecurity.Encrypt(localPlayerData.id));
		formData.AddField("receipt", GameSecurity.Encrypt(receipt));
		WWW request = new WWW(Globals.DATA_SERVER_ADDRESS_ROOT + Globals.VALIDATE_RECEIPT_URL, formData);
		yield return request;

		if (request.text == "success")
		{
			if (receiptValidateSuccessHandler != null)
				receiptValidateSuccessHandler();
		}
		else if (receiptValidateFailedHandler != null)
			receiptValidateFailedHandler();
	}
}
