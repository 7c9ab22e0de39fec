using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a short history of positions, so the server can move the object to where it was at a
/// past time and back.
/// </summary>
public class DynamicNetworkObject : MonoBehaviour
{
	public float historyLength = 1f;

	protected List<float> historyTimes = new List<float>();
	protected List<Vector3> historyPositions = new List<Vector3>();
	protected Vector3 currentPosition;

	protected virtual void Update ()
	{
		historyTimes.Add(Time.time);
		historyPositions.Add(transform.position);
		while (historyTimes.Count > 1 && historyTimes[0] < Time.time - historyLength)
		{
			historyTimes.RemoveAt(0);
			historyPositions.RemoveAt(0);
		}
	}

	/// <summary>
	/// Moves to the newest recorded position at or before the time (the oldest if none is).
	/// </summary>
	public void SimulateAtTime (float time)
	{
		currentPosition = transform.position;
		if (historyTimes.Count == 0)
			return;
		int index = 0;
		for (int i = 0; i < historyTimes.Count; i++)
		{
			if (historyTimes[i] <= time)
				index = i;
		}
		transform.position = historyPositions[index];
	}

	public void RestoreToCurrentTime ()
	{
		transform.position = currentPosition;
	}
}
