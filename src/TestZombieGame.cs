using UnityEngine;

/// <summary>
/// Zombie mode on the server: its zombies come at start, and each kill brings the next one.
/// </summary>
public class TestZombieGame : MonoBehaviour
{
	public static TestZombieGame instance;

	public int startingZombies = 3;
	public int zombiesSpawned = 0;
	public int zombiesKilled = 0;

	void Awake ()
	{
		instance = this;
	}

	void OnDestroy ()
	{
		instance = null;
	}

	void Start ()
	{
		if (Network.isServer)
		{
			for (int i = 0; i < startingZombies; i++)
				NetworkController.instance.AddZombie();
		}
	}

	public void ZombieSpawned (CharacterBase zombie)
	{
		zombiesSpawned++;
	}

	public void ZombieKilled ()
	{
		zombiesKilled++;
		NetworkController.instance.AddZombie();
	}
}
