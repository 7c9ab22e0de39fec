using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Notices and chat shown on screen for a few seconds each; team chat of the other team is not shown.
/// </summary>
public class GameNotificationDisplay : MonoBehaviour
{
	public static GameNotificationDisplay instance;

	public SpriteText text;
	public float displayTime = 5f;

	protected List<string> messages = new List<string>();
	protected List<float> shownAt = new List<float>();

	void Awake ()
	{
		instance = this;
	}

	void OnDestroy ()
	{
		instance = null;
	}

	void Update ()
	{
		while (shownAt.Count > 0 && Time.time - shownAt[0] >= displayTime)
		{
			messages.RemoveAt(0);
			shownAt.RemoveAt(0);
		}
		text.Text = string.Join("\n", messages.ToArray());
	}

	public static void SendNotification (string message)
	{
		if (instance != null)
		{
			instance.messages.Add(message);
			instance.shownAt.Add(Time.time);
		}
	}

	public static void SendChat (string message, string fromName)
	{
		SendNotification(fromName + ": " + message);
	}

	public static void SendTeamChat (string message, string fromName, bool otherTeam)
	{
		if (!otherTeam)
			SendNotification("(TEAM) " + fromName + ": " + message);
	}
}
