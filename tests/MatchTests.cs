/*
 * Plays matches as the host and checks spawning, joining, bots, weapon handling, shooting, lag
 * compensation and grenades. Clients are faked with Network.Connect, and their remote calls are
 * fed in with Network.Deliver. Calls the host sends are read back from Network.sent by name,
 * target or mode. Several tests call NetworkController methods directly to set up a kill, a bot or
 * a rewind instead of playing it out.
 */
using UnityEngine;
using Xunit;

public class MatchTests : GameTest
{
	/// <summary>
	/// Both properties read the current instances on each use, so they follow reloads and respawns;
	/// Me is null until the local character spawns.
	/// </summary>
	static NetworkController Net { get { return NetworkController.instance; } }
	static CharacterBase Me { get { return NetworkClientController.instance.character; } }

	[Fact]
	public void TheHostSpawnsWithTheConfirmedLoadout()
	{
		StartMatch(false);
		Assert.Contains("primaryDescription: The MAC10.", Show());
		// No character exists until the loadout is confirmed.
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
		// Confirming also stores the loadout as the last one used, including the secondary gun.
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
		// Adding a player who is already in the list returns null and leaves the count at two.
		Assert.Null(Net.AddPlayer(info));
		Assert.Equal(2, Net.connectedPlayers.Count);

		// The request carries view id 99 and an interpolation time of 0.3. The host answers only
		// the client that asked and keeps both values in that client's info.
		Network.Deliver(Net.networkView, client, "RequestGameStart", new NetworkViewID { id = 99, owner = client }, 0.3f);
		SentRPC accept = Network.sent.Find(r => r.name == "AcceptGameStartRequest");
		Assert.Equal(client, accept.target);
		Assert.Contains(Network.sent, r => r.name == "ShowSpawnMenu" && r.target == client);
		Assert.Equal(0.3f, Net.GetInfoForPlayer(client).interpolationTime);
		Assert.Equal(99, Net.GetInfoForPlayer(client).receiver.networkView.viewID.id);

		// Running is cleared first, so this replay of the accept call, using the exact arguments
		// the host sent, is shown to start the game again on the receiving side.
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

		// Once the bot shares the host's team, the open team is the other one.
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
		NetworkPlayer other = Network.Connect();
		// Reload and switch requests from a different connection, even ones carrying the host's
		// uid, leave the gun and the ammo unchanged.
		Network.Deliver(Net.networkView, other, "SendClientInputReload", NetworkClientController.uid);
		Network.Deliver(Net.networkView, other, "SendClientInputSwitchWeapons", 0, NetworkClientController.uid);
		Assert.Equal(1, Me.gunManager.currentGun);
		Assert.Contains("currentAmmo: 55", Show());
		Do("tap reloadButton");
		Assert.Contains("currentAmmo: 60", Show());
		Assert.Contains("totalAmmo: 175", Show());

		// The newer command, five ids ahead, arrives first; the older one, id - 2, arrives after
		// it and is not applied. The history keeps id in front of the starting id, id - 5, and the
		// aim ends at (0, 0, 1).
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
		// Bots come back at once after being killed.
		Net.KillPlayer(botUID);
		Assert.True(Net.GetCharacterForUID(botUID).spawned);

		Net.KillPlayer(NetworkClientController.uid);
		// A spawn request from a connection that does not own the character is ignored, so the
		// player stays down at the disabled position.
		Network.Deliver(Net.networkView, Network.Connect(), "RequestSpawn", NetworkClientController.uid, NetworkClientController.instance.lastParams.Serialize());
		Assert.False(Me.spawned);
		Assert.Equal(Net.disabledCharacterPosition, Me.transform.position);
		Assert.Contains("spawnTitle: YOU DIED", Show());
		Do("tap spawnButton");
		Assert.True(Me.spawned);
		Assert.Contains("lifeBar: 1.00", Show());
		// A second spawn request while the player is alive is only logged.
		Net.ReceiveRequestSpawn(NetworkClientController.uid, NetworkClientController.instance.lastParams.Serialize());
		Assert.Contains(Debug.log, l => l.Contains("REQUESTED A SPAWN WHILE THEY HAD A LIVE PLAYER"));

		Net.KillPlayer(NetworkClientController.uid);
		// Once the match stops running, the spawn button no longer spawns the player.
		GameController.instance.running = false;
		Do("tap spawnButton");
		Assert.False(Me.spawned);
	}

	[Fact]
	public void LagCompensationMovesTheOthersBackAndRestoresThem()
	{
		StartMatch();
		Net.AddBot();
		// The bot's controller is turned off so that only the test moves it.
		Net.connectedPlayers[1].botController.enabled = false;
		CharacterBase bot = Net.GetCharacterForUID(Net.connectedPlayers[1].uid);
		Vector3 then = bot.transform.position;
		// The bot is moved only after the second wait, so at time past it was still at then.
		Do("wait 0.3");
		float past = Time.time;
		Do("wait 0.3");
		bot.transform.position = then + new Vector3(4, 0, 0);
		Me.transform.position = new Vector3(1, 0, 1);
		Do("wait 0.2");
		// Rewinding to past puts the other characters back where they were at that time, but
		// leaves the character the rewind is for where it is now. Restoring then returns the
		// others to their current positions.
		Net.SimulateGameAtTime(past, Me);
		Assert.Equal(then, bot.transform.position);
		Assert.Equal(new Vector3(1, 0, 1), Me.transform.position);
		Net.RestoreGameToCurrentTime(Me);
		Assert.Equal(then + new Vector3(4, 0, 0), bot.transform.position);
	}

	[Fact]
	public void TheSticksMoveAimAndFire()
	{
		StartMatch();
		Vector3 start = Me.transform.position;
		// The left stick, held 50 pixels to the right for one second, moves the character 5.5
		// units along +x, as the shown player line reports.
		Do("touch 0 Began 180 120", "touch 0 Moved 230 120", "wait 1", "touch 0 Ended 230 120");
		Assert.Contains("player: PLAYER spawned at " + (start + new Vector3(5.5f, 0, 0)), Show());
		// The right stick, held up for one second, aims along +z and fires three shots, taking the
		// clip from 15 to 12.
		Do("touch 1 Began 680 120", "touch 1 Moved 680 170", "wait 1");
		Assert.Equal(new Vector3(0, 0, 1), Me.aimer.currentAimDireciton);
		Assert.Contains("currentAmmo: 12", Show());
	}

	[Fact]
	public void ShootingAPlayerDeadScoresTheKillAndSendsItsSpawnMenu()
	{
		StartMatch();
		CharacterBase them = Join();
		them.transform.position = Me.transform.position + new Vector3(0, 0, 5);
		// The sent list is cleared so the checks below see only the calls made by this shooting.
		Network.sent.Clear();
		Do("touch 1 Began 680 120", "touch 1 Moved 680 170", "wait 1");
		// Damage goes to every player as UpdateLife. Three more seconds of fire kill the target,
		// credit the kill and the death, and send the spawn menu only to the target's owner.
		Assert.Contains(Network.sent, r => r.name == "UpdateLife" && r.mode == RPCMode.All);
		Do("wait 3");
		Assert.False(them.spawned);
		Assert.Equal(1, Net.connectedPlayers[0].kills);
		Assert.Equal(1, Net.GetInfoForUID(them.uid).deaths);
		Assert.Contains("eventName: KILL", Show());
		Assert.Contains("scoreText: LEADER: PLAYER 1", Show());
		Assert.Contains(Network.sent, r => r.name == "ShowSpawnMenu" && r.target == them.owner);
	}

	[Fact]
	public void ShotsHitTheNearestEnemyInRangeWhereItWasAtTheCommandsTime()
	{
		Boot("MainMenu");
		Do("tap typeButton", "tap createGameButton", "wait 1", "tap confirmButton");
		Net.AddBot();
		Net.connectedPlayers[1].botController.enabled = false;
		CharacterBase bot = Net.GetCharacterForUID(Net.connectedPlayers[1].uid);
		Vector3 x = new Vector3(1, 0, 0);
		// Resetting nextShotTime lets each call fire again without waiting. Each command is
		// stamped with the current time.
		System.Action<Vector3> fireAt = at => { Me.shooter.nextShotTime = 0; Me.aimer.currentAimDireciton = at; Me.shooter.Fire(new ClientInputCommand { time = Time.time }); };
		Me.transform.position = Vector3.zero;
		bot.transform.position = new Vector3(3, 0, 0);
		Do("wait 0.3");
		fireAt(x);
		// Each hit removes 10 life: one hit at 3 units leaves 90, and a later hit leaves 80.
		Assert.Equal(90f, bot.life);
		bot.team = Me.team;
		// A shot at a teammate and a shot with an empty clip both leave life at 90.
		fireAt(x);
		bot.team = Me.team == Team.GOOD ? Team.BAD : Team.GOOD;
		Me.shooter.gun.currentAmmo = 0;
		fireAt(x);
		Assert.Equal(90f, bot.life);
		Me.shooter.gun.currentAmmo = 5;
		// The bot is moved without any time passing, so the test expects it to count as still at
		// (3, 0, 0) for this command's time. The forward shot misses, the shot along x hits for
		// 80, and the bot is then put back at (0, 0, 3).
		bot.transform.position = new Vector3(0, 0, 3);
		fireAt(Vector3.forward);
		fireAt(x);
		Assert.Equal(80f, bot.life);
		Assert.Equal(new Vector3(0, 0, 3), bot.transform.position);
		// One unit beyond the gun's range, and after a wait, a shot does no damage.
		bot.transform.position = new Vector3(Me.shooter.gun.range + 1, 0, 0);
		Do("wait 0.3");
		fireAt(x);
		Assert.Equal(80f, bot.life);
	}

	[Fact]
	public void ThrownGrenadesReachEveryPlayerAndExplodeAfterTheFuse()
	{
		StartMatch();
		CharacterBase them = Join();
		// The other player is placed fifteen units ahead along the aim.
		them.transform.position = Me.transform.position + new Vector3(0, 0, 15);
		Me.aimer.currentAimDireciton = Vector3.forward;
		Do("tap grenadeDragButton", "wait 1");
		Assert.Contains(Network.sent, r => r.name == "ThrowGrenadeNetwork" && r.mode == RPCMode.All);
		// After one second the grenade has been thrown to all players but has not gone off. By 1.6
		// seconds it has exploded, taking life from 100 to 20, and the grenade button is back.
		Assert.Equal(100f, them.life);
		Do("wait 0.6");
		Assert.Equal(20f, them.life);
		Assert.NotNull(Host.Find("grenadeButton"));

		// A flashbang is swapped in and thrown slowly, at speed 4; 2.1 seconds later the local
		// player sees the flash overlay.
		Me.gunManager.grenade = ((GameObject)Object.Instantiate(ObjectPool.instance.GetObjectPrefab("Flashbang"))).GetComponent<Grenade>();
		Me.gunManager.grenade.transform.position = Me.transform.position;
		Me.shooter.grenadeSpeed = 4;
		Do("tap grenadeDragButton", "wait 2.1");
		Assert.Contains("flashOverlay: FLASH", Show());
	}
}
