/*
 * Collects the options for a new multiplayer game into settings, holding each choice as an index
 * into a Globals table: MAPS, GAME_TYPES or PLAYER_COUNTS. Start fills settings from the starting
 * indexes, gives each toggle button its labels from the same tables and hooks up their change
 * delegates, so a toggle's state index maps straight to an array entry. Pressing the create button
 * reaches CreateGame by method name. CreateGame adds the region and hands settings to
 * MultiplayerGameManager as a bot game or a network game, depending on localGame.
 */
using UnityEngine;

public class CreateGameMenu : MonoBehaviour
{

	public bool localGame = false;
	public int defaultPort = 25001;
	public string createGameName = "New Test Game";
	public string masterServerGameName = "TopDownShooterTest2";
	public MPGameSettings settings = new MPGameSettings();
	public int currentMap;
	public int currentType;
	public int currentMaxPlayers;
	public LabelToggleButton playersButton;
	public UIButton createGameButton;
	public LabelToggleButton mapButton;
	public LabelToggleButton typeButton;

	public CreateGameMenu ()
	{
	}

	// Use this for initialization
	private void Start ()
	{
		settings.gameName = GameDataManager.playerAlias;
		// gameType, and the type and limits of settings.gameSettings, follow the selected type.
		settings.gameType = Globals.GAME_TYPES[currentType].type;
		settings.mapName = Globals.MAPS[currentMap].sceneName;
		settings.port = Globals.PORT_START_RANGE;
		settings.maxPlayers = Globals.PLAYER_COUNTS[currentMaxPlayers];
		settings.masterServerGameName = Globals.MASTER_SERVER_GAME_NAME;
		// Must exist before GameTypeChangedHandler below writes its type and limits.
		settings.gameSettings = new GameSettings();
		GameTypeChangedHandler(currentType);
		string[] mapNameList = new string[Globals.MAPS.Length];
		for (int i = 0; i < mapNameList.Length; i ++)
		{
			mapNameList[i] = Globals.MAPS[i].name;
		}
		mapButton.SetNames(mapNameList);
		string[] typeNameList = new string[Globals.GAME_TYPES.Length];
		for (int i = 0; i < typeNameList.Length; i ++)
		{
			typeNameList[i] = Globals.GAME_TYPES[i].name;
		}
		typeButton.SetNames(typeNameList);
		string[] playerNameList = new string[Globals.PLAYER_COUNTS.Length];
		for (int i = 0; i < playerNameList.Length; i ++)
		{
			// Labels follow the numbers in PLAYER_COUNTS; a count of 4 becomes "4 PLAYERS".
			playerNameList[i] = Globals.PLAYER_COUNTS[i] + " PLAYERS";
		}
		playersButton.SetNames(playerNameList);
		playersButton.changedDelegate = NumberOfPlayersChangedHandler;
		mapButton.changedDelegate = MapChangedHandler;
		typeButton.changedDelegate = GameTypeChangedHandler;
		createGameButton.scriptWithMethodToInvoke = this;
		createGameButton.methodToInvoke = "CreateGameHandler";
	}

	public void NumberOfPlayersChangedHandler (int newPlayerState)
	{
		currentMaxPlayers = newPlayerState;
		settings.maxPlayers = Globals.PLAYER_COUNTS[currentMaxPlayers];
	}
	
	public void MapChangedHandler (int mapButtonState)
	{
		currentMap = mapButtonState;
		settings.mapName = Globals.MAPS[currentMap].sceneName;
	}
	
	public void GameTypeChangedHandler (int gameTypeIndex)
	{
		currentType = gameTypeIndex;
		settings.gameType = Globals.GAME_TYPES[currentType].type;
		settings.gameSettings.type = Globals.GAME_TYPES[currentType].type;
		settings.gameSettings.scoreLimit = Globals.GAME_TYPES[currentType].scoreLimit;
		settings.gameSettings.timeLimit = Globals.GAME_TYPES[currentType].timeLimit;
	}
	
	public void CreateGameHandler ()
	{
		CreateGame ();
	}
	
	public void CreateGame ()
	{
		// The region is read when the game is created rather than in Start, so it reflects the
		// value at that moment.
		settings.region = GameDataManager.instance.GetRegion();
		if (localGame)
			MultiplayerGameManager.instance.CreateBotGame(settings);
		else
			MultiplayerGameManager.instance.CreateGame(settings);
	}
}
