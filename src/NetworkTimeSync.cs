using UnityEngine;

public static class NetworkTimeSync
{
	/// <summary>
	/// A network timestamp as game time: how long ago it was, taken from the current game time.
	/// </summary>
	public static float ConvertTimestamp (double timestamp)
	{
		return Time.time - (float)(Network.time - timestamp);
	}
}
