/// <summary>
/// Zombie spawn points behind their own instance; its Awake leaves SpawnManager.instance unset.
/// </summary>
public class ZombieSpawnManager : SpawnManager
{
	public static new ZombieSpawnManager instance;

	protected override void Awake ()
	{
		instance = this;
	}
}
