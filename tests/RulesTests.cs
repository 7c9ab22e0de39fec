/*
 * Covers the match rules on the host: kill and team scores, score and time limits, end-of-match
 * results and rank text, the scoreboard, chat routing, the heartbeat lag indicator, flash
 * explosions and bot behaviour. Kills are injected through SendGameEvent rather than played out. A
 * client is imitated by flipping the Network flags and reloading the map before host calls are
 * delivered to it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
	static NetworkController Net { get { return NetworkController.instance; } }

	static PlayerInfo AddBot()
	{
		Net.AddBot();
		// AddBot appends to the list, so the last entry is the bot just added.
		return Net.connectedPlayers[Net.connectedPlayers.Count - 1];
	}

	static void Kill(PlayerInfo killer, PlayerInfo victim)
	{
		Net.SendGameEvent(new GameEvent { killerUID = killer.uid, victimUID = victim.uid });
	}

	[Fact]
	public void AKillCountsAndShowsOnTheHUD()
	{
		StartMatch();
		PlayerInfo me = Net.connectedPlayers[0], bot = AddBot();
		Kill(me, bot);
		Do("wait 0.1");
		string shown = Show();
		Assert.Contains("eventName: KILL", shown);
		Assert.Contains("eventNumber: 1", shown);
		Assert.Contains("scoreText: LEADER: PLAYER 1", shown);
		Assert.Equal(1, me.kills);
		Assert.Equal(1, bot.deaths);

		// With the match stopped, another kill is not counted.
		GameController.instance.running = false;
		Kill(me, bot);
		Assert.Equal(1, me.kills);
	}

	[Fact]
	public void TeamKillsRaiseTheTeamScore()
	{
		Boot("MainMenu");
		Do("tap typeButton", "tap createGameButton", "wait 1", "tap confirmButton");
		PlayerInfo me = Net.connectedPlayers[0], bot = AddBot();
		// In a team game, a kill raises the killer's team score and shows no kill notification to
		// the victim.
		Kill(bot, me);
		Do("wait 0.1");
		Assert.Contains(bot.team == Team.GOOD ? "scoreText: GOOD 1 - BAD 0" : "scoreText: GOOD 0 - BAD 1", Show());
		Assert.DoesNotContain("eventName", Show());
	}

	[Fact]
	public void ABotMatchEndsAtTheScoreLimitWithThePlaceAndTheResult()
	{
		Boot("MainMenu");
		Do("tap createBotGameButton", "wait 1", "tap confirmButton");
		// With a limit of two, the second kill ends the bot match, despawns the host and removes
		// the bot's network container.
		GameController.instance.settings.scoreLimit = 2;
		PlayerInfo me = Net.connectedPlayers[0], bot = AddBot();
		Kill(me, bot);
		Kill(me, bot);
		Assert.False(GameController.instance.running);
		Assert.False(NetworkClientController.instance.character.spawned);
		// The test compares with == null because Unity reports destroyed objects as equal to null.
		Assert.True(bot.networkContainer == null);
		string shown = Show();
		Assert.Contains("endResult: 1ST - 2 KILLS", shown);
		Assert.Contains("endWin: WIN", shown);
		Do("tap endLeaveButton", "wait 0.5");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void TheTimeLimitEndsAnOnlineMatchWithEveryPlayersResult()
	{
		StartMatch();
		GameController.instance.settings.timeLimit = 1;
		// startTime is reset so the one-second limit counts from now: the match is still running
		// at 0.5 seconds and over by 1.5.
		GameController.instance.startTime = Time.time;
		PlayerInfo bot = AddBot();
		bot.name = "BOT";
		bot.botController.enabled = false;
		Do("wait 0.5");
		Assert.True(GameController.instance.running);
		Do("wait 1");
		Assert.False(GameController.instance.running);
		Assert.Contains("endResult: PLAYER  0  0/0 | BOT  0  0/0", Show());
	}

	[Fact]
	public void TiesAndDrawsLose()
	{
		StartMatch();
		MultiplayerGameManager.instance.botMatch = true;
		MPGameResults results = new MPGameResults { gameType = GameType.FFA };
		// The other player, listed first with the same kills and score, ranks above the local one,
		// so a tie reads 2ND and LOSE. An equal team score also counts as a loss.
		results.players.Add(new MPPlayerData { uid = 99, kills = 3, score = 3 });
		results.players.Add(new MPPlayerData { uid = NetworkClientController.uid, kills = 3, score = 3 });
		HUDController.instance.ShowEndGame(results);
		Assert.Contains("endResult: 2ND - 3 KILLS", Show());
		Assert.Contains("endWin: LOSE", Show());
		results.gameType = GameType.TDM;
		results.goodTeamScore = results.badTeamScore = 3;
		HUDController.instance.ShowEndGame(results);
		Assert.Contains("endWin: LOSE", Show());
	}

	[Fact]
	public void NumberSuffix()
	{
		StartMatch(false);
		List<string> ranks = new List<string>();
		// 11, 12 and 13 take TH, yet 111 takes ST, so the teen exception applies to those three
		// numbers and not to any number ending in them.
		foreach (int n in new int[] { 1, 2, 3, 4, 11, 12, 13, 21, 22, 111 }) ranks.Add(HUDController.instance.NumberSuffix(n));
		Assert.Equal("1ST 2ND 3RD 4TH 11TH 12TH 13TH 21ST 22ND 111ST", string.Join(" ", ranks));
	}

	[Fact]
	public void TheScoreboardListsEveryPlayer()
	{
		StartMatch();
		AddBot().name = "BOT";
		Do("tap pauseButton");
		// Scoreboard rows are joined with " | ".
		Assert.Contains("scoreboard: PLAYER  0  0/0  0ms | BOT  0  0/0  0ms", Show());

		NetworkPlayer client = Network.Connect();
		Network.Deliver(Net.networkView, client, "RequestClientGameScores");
		SentRPC answer = Network.sent.Find(r => r.name == "ReceiveNetworkGameScores");
		Assert.Equal(client, answer.target);
		// The answer goes only to the client that asked and lists three players: the host, the bot
		// and that client.
		Assert.Equal(3, ScoreData.DeserializeScores((string)answer.args[0]).Length);
	}

	[Fact]
	public void ChatGoesToEveryoneOrToTheTeam()
	{
		StartMatch();
		Do("tap chatButton", "type hello", "wait 0.1");
		// Notifications build up in order, starting with the server message, and are joined with "
		// | ".
		Assert.Contains("notificationText: Server Created! | PLAYER joined the game. | PLAYER: hello", Show());

		GameController.instance.teamGame = true;
		Do("tap chatButton", "type team talk", "wait 0.1");
		Assert.Contains("(TEAM) PLAYER: team talk", Show());
		Team other = NetworkClientController.instance.team == Team.GOOD ? Team.BAD : Team.GOOD;
		// Team chat for the other team is dropped, and with hideChat set, open chat is dropped as
		// well.
		Net.ReceiveNetworkChatTeam("ENEMY", "secret", other.ToString());
		PlayerPrefs.SetInt("hideChat", 1);
		Net.ReceiveNetworkChat("ANYONE", "noise");
		Do("wait 0.1");
		Assert.DoesNotContain("secret", Show());
		Assert.DoesNotContain("noise", Show());
	}

	[Fact]
	public void WithoutHeartbeatsAClientShowsTheLagIndicator()
	{
		StartMatch();
		// The host never shows the lag indicator. As a client, it shows after 5 seconds without a
		// heartbeat, and the hard limit is reached by 9 seconds; a single heartbeat clears both.
		Do("wait 5");
		Assert.DoesNotContain("lagIndicator", Show());
		Network.isServer = false;
		Network.isClient = true;
		Do("wait 5");
		Assert.Contains("lagIndicator: LAG", Show());
		Assert.False(Net.hardHeartbeatLimitReached);
		Do("wait 4");
		Assert.True(Net.hardHeartbeatLimitReached);
		Net.ReceiveHeartbeat();
		Do("wait 2");
		Assert.DoesNotContain("lagIndicator", Show());
		Assert.False(Net.hardHeartbeatLimitReached);
	}

	[Fact]
	public void AFlashNearTheCharacterShowsTheOverlayForAMoment()
	{
		StartMatch();
		// A flash far from the character shows nothing. A flash at the character's position shows
		// the overlay, which is gone 2.5 seconds later.
		Net.ReceiveFlashExplosion(new Vector3(100, 0, 100), 2);
		Assert.DoesNotContain("FLASH", Show());
		Net.ReceiveFlashExplosion(NetworkClientController.instance.character.transform.position, 2);
		Assert.Contains("flashOverlay: FLASH", Show());
		Do("wait 2.5");
		Assert.DoesNotContain("FLASH", Show());
	}

	[Fact]
	public void ABotMatchFillsThePlayerCountWithBotsThatMoveAndFire()
	{
		Boot("MainMenu");
		// One tap on the bot players toggle gives four players, the host and three bots, and all
		// four spawn.
		Do("tap botPlayersButton", "tap createBotGameButton", "wait 1", "tap confirmButton", "wait 1");
		Assert.Equal(3, Net.connectedPlayers.FindAll(p => p.bot).Count);
		Assert.Equal(4, Show().Split("spawned at").Length - 1);
		List<CharacterBase> bots = Net.spawnedCharacters.FindAll(c => c != NetworkClientController.instance.character);
		// At least one bot has left every spawn point, and at least one has fired more than five
		// shots within the second.
		Assert.Contains(bots, b => System.Array.TrueForAll(SpawnManager.instance.spawnPoints, p => p.transform.position != b.transform.position));
		Assert.Contains(bots, b => b.shooter.gun.currentAmmo < b.shooter.gun.clipSize - 5);
	}

	[Fact]
	public void ABotPicksTheNearestEnemyAndNeverATeammate()
	{
		Boot("MainMenu");
		Do("tap typeButton", "tap createGameButton", "wait 1", "tap confirmButton");
		PlayerInfo a = AddBot(), b = AddBot();
		a.botController.enabled = b.botController.enabled = false;
		CharacterBase me = NetworkClientController.instance.character, ca = Net.GetCharacterForUID(a.uid), cb = Net.GetCharacterForUID(b.uid);
		a.botController.character = ca;
		me.team = Team.GOOD;
		ca.team = cb.team = Team.BAD;
		ca.transform.position = Vector3.zero;
		cb.transform.position = new Vector3(1, 0, 0);
		me.transform.position = new Vector3(5, 0, 0);
		// In a team game, the bot skips its teammate one unit away and picks the host five units
		// away. Without teams, the nearer character wins.
		Assert.Same(me, a.botController.NearestEnemy());
		GameController.instance.teamGame = false;
		Assert.Same(cb, a.botController.NearestEnemy());
	}

	[Fact]
	public void AClientGetsTheResultsWhenTheMatchEnds()
	{
		StartMatch();
		GameController.instance.settings.scoreLimit = 1;
		Network.Connect();
		// Network.Connect adds a second player, so this kill reaches the limit of one and the
		// results are sent to the other players.
		Kill(Net.connectedPlayers[0], Net.connectedPlayers[1]);
		SentRPC results = Network.sent.Find(r => r.name == "ReceiveGameResults" && r.mode == RPCMode.Others);
		Network.isServer = false;
		Network.isClient = true;
		Engine.Load("Warehouse");
		Do("wait 0.2");
		// Replaying those results on a client ends its match and shows each player's line.
		Network.Deliver(GameController.instance.networkView, new NetworkPlayer(), "ReceiveGameResults", results.args);
		Assert.False(GameController.instance.running);
		Assert.Contains("endResult: PLAYER  1  1/0 | PLAYER 1  0  0/1", Show());
	}
}
