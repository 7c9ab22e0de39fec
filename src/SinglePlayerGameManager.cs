using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The survival game: once the player has spawned, enemies come at the zombie spawn points and one more for
/// each killed; each kill scores one, and the player's death ends the game with the high score.
/// </summary>
public class SinglePlayerGameManager : MonoBehaviour
{
	public static SinglePlayerGameManager instance;

	public GameObject enemyPrefab;
	public GameObject enemyControllerPrefab;
	public int startingEnemies = 3;
	public int score = 0;
	public List<CharacterBase> characters = new List<CharacterBase>();

	void Awake ()
	{
		instance = this;
	}

	public void StartGame (CharacterBase player)
	{
		characters.Add(player);
		HUDController.instance.survivalScore.SetScore(score);
		for (int i = 0; i < startingEnemies; i++)
		{
			CharacterBase enemy = ((GameObject)Instantiate(enemyPrefab)).GetComponent<CharacterBase>();
			enemy.SetPlayerOwner(Network.player, MPPlayerInfo.GetNewUID());
			((GameObject)Instantiate(enemyControllerPrefab)).GetComponent<NetworkBotController>().character = enemy;
			characters.Add(enemy);
			SpawnEnemy(enemy);
		}
	}

	void SpawnEnemy (CharacterBase enemy)
	{
		enemy.SpawnCharacter(ZombieSpawnManager.instance.RequestSpawnPoint().transform.position, "");
	}

	public void CharacterKilled (CharacterBase character)
	{
		if (character == LocalController.instance.character)
		{
			character.ResetCharacter();
			int highScore = Mathf.Max(score, PlayerPrefs.GetInt("survivalHighScore", 0));
			PlayerPrefs.SetInt("survivalHighScore", highScore);
			HUDController.instance.ShowEndGameSurvival(score, highScore);
		}
		else
		{
			score++;
			HUDController.instance.survivalScore.SetScore(score);
			SpawnEnemy(character);
		}
	}

	public void QuitGame ()
	{
		Time.timeScale = 1;
		Application.LoadLevel(Globals.MAIN_MENU_SCENE_NAME);
	}
}
