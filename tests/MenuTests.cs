/*
 * Drives the main menu to create online and bot matches and to quit back to the menu. It then
 * checks the resulting settings, the network state and the master server entry.
 * LabelToggleButton's cycling, range checks and change notifications are tested both on the map
 * button and on a button built by hand.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void CreateGameTakesTheChosenSettingsAndLoadsTheMap()
	{
		Boot("MainMenu");
		// One tap on each toggle moves it one step, giving Docks, team deathmatch and four
		// players.
		Do("tap mapButton", "tap typeButton", "tap playersButton");
		string menu = Show();
		Assert.Contains("mapButtonLabel: DOCKS", menu);
		Assert.Contains("typeButtonLabel: TEAM DEATHMATCH", menu);
		Assert.Contains("playersButtonLabel: 4 PLAYERS", menu);

		Do("tap createGameButton");
		Assert.True(OpenClikPlugin.hidden);
		Assert.Equal("Loading", Application.loadedLevelName);
		Do("wait 1");
		Assert.StartsWith("level: Docks (server running)", Show());
		MPGameSettings settings = MultiplayerGameManager.instance.settings;
		Assert.Equal(GameType.TDM, settings.gameType);
		Assert.Equal(4, settings.maxPlayers);
		Assert.Equal(Globals.PORT_START_RANGE, settings.port);
		Assert.Equal("US", settings.region);
		// The master server entry is the game name, the player's alias and the region, joined with
		// slashes.
		Assert.Contains(Globals.MASTER_SERVER_GAME_NAME + "/" + GameDataManager.playerAlias + "/US", MasterServer.registered);
		Assert.False(MultiplayerGameManager.instance.botMatch);
		Assert.Equal(Network.player, MultiplayerGameManager.instance.connectedPlayers[0].player);
		Assert.True(GameController.instance.teamGame);
	}

	[Fact]
	public void BotMatchLoadsTheMapWithoutTheMasterServer()
	{
		Boot("MainMenu");
		Do("tap botMapButton", "tap createBotGameButton", "wait 1");
		Assert.StartsWith("level: Docks (server running)", Show());
		Assert.True(MultiplayerGameManager.instance.botMatch);
		Assert.Empty(MasterServer.registered);
	}

	[Fact]
	public void LeavingDisconnectsAndLoadsTheMainMenu()
	{
		StartMatch(false);
		MultiplayerGameManager.instance.QuitGame();
		Do("wait 0.5");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.False(Network.isServer);
		Assert.Empty(MultiplayerGameManager.instance.connectedPlayers);

		Boot("Survival");
		// The single-player survival level quits to the main menu through its own manager.
		SinglePlayerGameManager.instance.QuitGame();
		Do("wait 0.5");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void ToggleWrapsIgnoresOutOfRangeAndIsSilentTheFirstTime()
	{
		Boot("MainMenu");
		LabelToggleButton map = Find<LabelToggleButton>("mapButton");
		int changes = 0;
		map.changedDelegate = i => changes++;
		// Three taps from index 0 come back around to 0, and each tap counts as a change.
		Do("tap mapButton", "tap mapButton", "tap mapButton");
		Assert.Equal(0, map.currentIndex);
		Assert.Equal(3, changes);
		// Indexes past either end are ignored, so the label stays WAREHOUSE.
		map.SetIndex(Globals.MAPS.Length);
		map.SetIndex(-1);
		Assert.Equal("WAREHOUSE", map.text.Text);

		LabelToggleButton fresh = new GameObject("fresh").AddComponent<LabelToggleButton>();
		fresh.text = new GameObject("freshLabel").AddComponent<SpriteText>();
		fresh.changedDelegate = i => changes++;
		// Setting the names does not call the delegate, but the first handler call does.
		fresh.SetNames(new string[] { "A", "B" });
		Assert.Equal(3, changes);
		fresh.ButtonHandler();
		Assert.Equal(4, changes);
	}
}
