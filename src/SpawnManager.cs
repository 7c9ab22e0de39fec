/*
 * Hands out the scene's spawn points in a repeating cycle.
 */
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
	public static SpawnManager instance;

	public SpawnPoint[] spawnPoints = new SpawnPoint[0];

	protected int nextSpawnPoint = 0;

	protected virtual void Awake ()
	{
		instance = this;
	}

	/// <summary>
	/// The scene's spawn points in turn.
	/// </summary>
	public SpawnPoint RequestSpawnPoint ()
	{
		// With three points, calls get 0, 1, 2, 0 and so on; an empty array throws on the modulo.
		SpawnPoint sp = spawnPoints[nextSpawnPoint % spawnPoints.Length];
		nextSpawnPoint++;
		return sp;
	}
}
