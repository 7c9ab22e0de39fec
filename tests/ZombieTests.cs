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
		Assert.Equal(3, TestZombieGame.instance.zombiesSpawned);
		Assert.Contains("zombie:", Show());
		PlayerInfo me = net.connectedPlayers[0];
		Assert.Equal(Team.GOOD, me.team);
		Assert.Equal(CharacterSkinType.GOOD, NetworkClientController.instance.character.skinType);
		PlayerInfo zombie = net.connectedPlayers[1];
		Assert.Equal(Team.BAD, zombie.team);
		Assert.True((ZombieSpawnManager.instance.spawnPoints[0].transform.position - net.GetCharacterForUID(zombie.uid).transform.position).magnitude < 10);

		int characters = net.spawnedCharacters.Count;
		CharacterBase first = net.GetCharacterForUID(zombie.uid);
		net.KillZombie(zombie.uid);
		Assert.Equal(1, TestZombieGame.instance.zombiesKilled);
		Assert.Equal(4, TestZombieGame.instance.zombiesSpawned);
		Assert.Equal(characters, net.spawnedCharacters.Count);
		Assert.Empty(net.zombiePool);
		Assert.True(first.spawned);

		net.SendGameEvent(new GameEvent { killerUID = me.uid, victimUID = zombie.uid });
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
		Assert.Contains("currentAmmo: 20", Show());
		Do("tap weaponButton");
		Assert.Contains("weaponButtonLabel: BERETTA 92", Show());
		Do("tap pauseButton");
		Assert.Equal(0f, Time.timeScale);
		Do("tap resumeButton");
		Assert.Equal(1f, Time.timeScale);

		HUDController.instance.ShowEndGameSurvival(12, 40);
		Assert.Contains("endResult: SCORE: 12", Show());
		Assert.Contains("endWin: HIGH SCORE: 40", Show());
		Do("tap endLeaveButton", "wait 0.5");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
}
