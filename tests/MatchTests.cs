using UnityEngine;
using Xunit;

public class MatchTests : GameTest
{
	static NetworkController Net { get { return NetworkController.instance; } }
	static CharacterBase Me { get { return NetworkClientController.instance.character; } }

	[Fact]
	public void TheHostSpawnsWithTheConfirmedLoadout()
	{
		StartMatch(false);
		Assert.Contains("primaryDescription: The MAC10.", Show());
		Assert.Null(Me);
		Do("tap confirmButton", "wait 1");
		string shown = Show();
		Assert.Contains("weaponButtonLabel: MAC10", shown);
		Assert.Contains("currentAmmo: 15", shown);
		Assert.Contains("totalAmmo: 60", shown);
		Assert.Contains("lifeBar: 1.00", shown);
		Assert.True(Me.spawned);
		Assert.Equal(SpawnManager.instance.spawnPoints[0].transform.position, Me.transform.position);
		Assert.Equal(new string[] { "MAC10", "Beretta92" }, System.Array.ConvertAll(Me.gunManager.guns, g => g.name));
		Assert.Equal("FragGrenade", Me.gunManager.grenade.name);
		Assert.Equal("Beretta92", GameDataManager.instance.LastUsedParams().weapons[1].gun);
	}

	[Fact]
	public void AClientJoinsStartsAndLeaves()
	{
		StartMatch();
		NetworkPlayer client = Network.Connect();
		Do("wait 0.1");
		Assert.Contains("PLAYER 1 joined the game.", Show());
		MPPlayerInfo info = MultiplayerGameManager.instance.connectedPlayers[1];
		Assert.Null(Net.AddPlayer(info));
		Assert.Equal(2, Net.connectedPlayers.Count);

		Network.Deliver(Net.networkView, client, "RequestGameStart", new NetworkViewID { id = 99, owner = client }, 0.3f);
		SentRPC accept = Network.sent.Find(r => r.name == "AcceptGameStartRequest");
		Assert.Equal(client, accept.target);
		Assert.Contains(Network.sent, r => r.name == "ShowSpawnMenu" && r.target == client);
		Assert.Equal(0.3f, Net.GetInfoForPlayer(client).interpolationTime);
		Assert.Equal(99, Net.GetInfoForPlayer(client).receiver.networkView.viewID.id);

		GameController.instance.running = false;
		Net.AcceptGameStartRequest((string)accept.args[0], (int)accept.args[1], (byte[])accept.args[2]);
		Assert.Equal(info.uid, NetworkClientController.uid);
		Assert.True(NetworkClientController.instance.gameStarted);
		Assert.True(GameController.instance.running);

		Network.Leave(client);
		Do("wait 0.1");
		Assert.Contains("PLAYER 1 left the game.", Show());
		Assert.Null(Net.GetCharacterForUID(info.uid));
	}

	[Fact]
	public void ABotJoinsTheSmallerTeamAndSpawnsAtOnce()
	{
		Boot("MainMenu");
		Do("tap typeButton", "tap createGameButton", "wait 1", "tap confirmButton");
		Team mine = Net.connectedPlayers[0].team;
		Net.AddBot();
		PlayerInfo bot = Net.connectedPlayers[1];
		Assert.True(bot.bot);
		Assert.NotEqual(mine, bot.team);
		Assert.NotEqual("New Player", bot.name);
		CharacterBase chara = Net.GetCharacterForUID(bot.uid);
		Assert.True(chara.spawned);
		Assert.Equal(2, chara.gunManager.guns.Length);
		Assert.Equal(bot.team == Team.BAD ? CharacterSkinType.BAD : CharacterSkinType.GOOD, chara.skinType);

		bot.team = mine;
		Assert.NotEqual(mine, Net.FindOpenTeam());
	}

	[Fact]
	public void SwitchingWeaponsReloadingAndInput()
	{
		StartMatch();
		Do("tap weaponButton");
		Assert.Equal(1, Me.gunManager.currentGun);
		Assert.Contains("weaponButtonLabel: BERETTA 92", Show());
		Assert.Contains("currentAmmo: 55", Show());
		Do("tap reloadButton");
		Assert.Contains("currentAmmo: 60", Show());
		Assert.Contains("totalAmmo: 175", Show());

		int id = NetworkClientController.instance.commandID + 5;
		Network.Deliver(Net.networkView, Network.player, "SendClientInput", id, 1f, 0f, 0f, 1f, false);
		Network.Deliver(Net.networkView, Network.player, "SendClientInput", id - 2, 0f, 0f, 1f, 0f, false);
		Assert.Equal(id, Me.previousClientCommands[0].commandID);
		Assert.Equal(id - 5, Me.previousClientCommands[1].commandID);
		Assert.Equal(new Vector3(0, 0, 1), Me.aimer.currentAimDireciton);
	}

	[Fact]
	public void KilledPlayersGetTheSpawnMenuAndBotsRespawn()
	{
		StartMatch();
		Net.AddBot();
		int botUID = Net.connectedPlayers[1].uid;
		Net.KillPlayer(botUID);
		Assert.True(Net.GetCharacterForUID(botUID).spawned);

		Net.KillPlayer(NetworkClientController.uid);
		Assert.False(Me.spawned);
		Assert.Equal(Net.disabledCharacterPosition, Me.transform.position);
		Assert.Contains("spawnTitle: YOU DIED", Show());
		Do("tap spawnButton");
		Assert.True(Me.spawned);
		Assert.Contains("lifeBar: 1.00", Show());
		Net.ReceiveRequestSpawn(NetworkClientController.uid, NetworkClientController.instance.lastParams.Serialize());
		Assert.Contains(Debug.log, l => l.Contains("REQUESTED A SPAWN WHILE THEY HAD A LIVE PLAYER"));

		Net.KillPlayer(NetworkClientController.uid);
		GameController.instance.running = false;
		Do("tap spawnButton");
		Assert.False(Me.spawned);
	}

	[Fact]
	public void LagCompensationMovesTheOthersBackAndRestoresThem()
	{
		StartMatch();
		Net.AddBot();
		Net.connectedPlayers[1].botController.enabled = false;
		CharacterBase bot = Net.GetCharacterForUID(Net.connectedPlayers[1].uid);
		Vector3 then = bot.transform.position;
		Do("wait 0.3");
		float past = Time.time;
		Do("wait 0.3");
		bot.transform.position = then + new Vector3(4, 0, 0);
		Me.transform.position = new Vector3(1, 0, 1);
		Do("wait 0.2");
		Net.SimulateGameAtTime(past, Me);
		Assert.Equal(then, bot.transform.position);
		Assert.Equal(new Vector3(1, 0, 1), Me.transform.position);
		Net.RestoreGameToCurrentTime(Me);
		Assert.Equal(then + new Vector3(4, 0, 0), bot.transform.position);
	}
}
