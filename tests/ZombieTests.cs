/*
 * Drives the game through scripted taps, touches and waits from a booted scene, then checks the
 * controller singletons and the string Show() returns. Two tests start a networked zombie match
 * from the main menu, and two play the local Survival scene. They cover the HUD, pausing, scoring
 * and the kept high score. Each test depends on the button order passed to Do.
 */
using UnityEngine;
using Xunit;

public class ZombieTests : GameTest
{
	[Fact]
	public void ZombiesComeAtStartAndAKilledZombieIsReused()
	{
		Boot("MainMenu");
		Do("tap mapButton", "tap mapButton", "tap createGameButton", "wait 1", "tap confirmButton");
		NetworkController net = NetworkController.instance;
		Assert.Equal(NetworkGameType.ZOMBIE, net.networkGameType);
		// Three zombies spawn at start. After one kill the spawn count must be 4 while the
		// character count stays unchanged.
		Assert.Equal(3, TestZombieGame.instance.zombiesSpawned);
		Assert.Contains("zombie:", Show());
		PlayerInfo me = net.connectedPlayers[0];
		Assert.Equal(Team.GOOD, me.team);
		Assert.Equal(CharacterSkinType.GOOD, NetworkClientController.instance.character.skinType);
		PlayerInfo zombie = net.connectedPlayers[1];
		Assert.Equal(Team.BAD, zombie.team);
		// The zombie must stand within 10 units of the first spawn point.
		Assert.True((ZombieSpawnManager.instance.spawnPoints[0].transform.position - net.GetCharacterForUID(zombie.uid).transform.position).magnitude < 10);

		int characters = net.spawnedCharacters.Count;
		CharacterBase first = net.GetCharacterForUID(zombie.uid);
		net.KillZombie(zombie.uid);
		Assert.Equal(1, TestZombieGame.instance.zombiesKilled);
		Assert.Equal(4, TestZombieGame.instance.zombiesSpawned);
		Assert.Equal(characters, net.spawnedCharacters.Count);
		// The pool must be empty and the killed zombie's character must still be marked spawned.
		Assert.Empty(net.zombiePool);
		Assert.True(first.spawned);

		net.SendGameEvent(new GameEvent { killerUID = me.uid, victimUID = zombie.uid });
		// A kill event with a zombie as victim must leave the player's kill count at 0.
		Assert.Equal(0, me.kills);
	}

	[Fact]
	public void TheSurvivalGameIsPlayedLocally()
	{
		Boot("Survival");
		Assert.Contains("primaryDescription: The MAC10.", Show());
		Do("tap confirmButton");
		string shown = Show();
		Assert.Contains("weaponButtonLabel: MAC10", shown);
		Assert.Contains("currentAmmo: 15", shown);
		Assert.Contains("player:", shown);
		Assert.DoesNotContain("scoreText", shown);
		Assert.Null(Host.Find("chatButton"));
		Assert.Same(LocalController.instance.character, HUDController.instance.targetCharacter);

		Do("tap reloadButton");
		// A reload must raise the shown ammo from 15 to 20.
		Assert.Contains("currentAmmo: 20", Show());
		Do("tap weaponButton");
		Assert.Contains("weaponButtonLabel: BERETTA 92", Show());
		Do("tap pauseButton");
		Assert.Equal(0f, Time.timeScale);
		Do("tap resumeButton");
		Assert.Equal(1f, Time.timeScale);

		// Score 12 and high score 40 are passed in directly, so the end screen must show both.
		HUDController.instance.ShowEndGameSurvival(12, 40);
		Assert.Contains("endResult: SCORE: 12", Show());
		Assert.Contains("endWin: HIGH SCORE: 40", Show());
		Do("tap endLeaveButton", "wait 0.5");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void ZombiesChaseAndBiteAndShotsKillThem()
	{
		Boot("MainMenu");
		Do("tap mapButton", "tap mapButton", "tap createGameButton", "wait 1", "tap confirmButton", "wait 7");
		NetworkController net = NetworkController.instance;
		CharacterBase me = NetworkClientController.instance.character, zombie = net.GetCharacterForUID(net.connectedPlayers[1].uid);
		// Seven seconds in, the zombie must be within 1.5 units of the player and the life bar
		// must read below 1.
		Assert.True((zombie.transform.position - me.transform.position).magnitude < 1.5f);
		Assert.Contains("lifeBar: 0.", Show());
		zombie.TakeDamage(100, me.uid);
		Assert.Equal(1, TestZombieGame.instance.zombiesKilled);
	}

	[Fact]
	public void SurvivalEnemiesComeEachKillScoresAndDeathKeepsTheHighScore()
	{
		Boot("Survival");
		Do("tap confirmButton", "wait 1");
		System.Collections.Generic.List<CharacterBase> all = SinglePlayerGameManager.instance.characters;
		Assert.Equal(4, all.Count);
		Assert.Contains("survivalScoreText: SCORE: 0", Show());
		// Enemy 1 is placed 3 units along x from character 0 before a horizontal swipe. The score
		// must then read 1.
		all[1].transform.position = all[0].transform.position + new Vector3(3, 0, 0);
		Do("touch 1 Began 680 120", "touch 1 Moved 730 120", "wait 1.5");
		Assert.Contains("survivalScoreText: SCORE: 1", Show());
		// Character 0's death ends the game with score 1, which becomes the high score.
		all[0].TakeDamage(200, all[1].uid);
		Assert.Contains("endResult: SCORE: 1", Show());
		Assert.Contains("endWin: HIGH SCORE: 1", Show());

		Engine.Load("Survival");
		Do("wait 0.5", "tap confirmButton");
		// After the scene is reloaded, dying at score 0 must still show the earlier high score of
		// 1.
		LocalController.instance.character.TakeDamage(200, 0);
		Assert.Contains("endResult: SCORE: 0", Show());
		Assert.Contains("endWin: HIGH SCORE: 1", Show());
	}
}
