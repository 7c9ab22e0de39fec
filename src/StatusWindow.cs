/*
 * A message window, hidden at Awake, that ShowWindow opens with new text and HideWindow closes.
 */
using UnityEngine;

public class StatusWindow : MonoBehaviour
{
	public static StatusWindow instance;

	public SpriteText text;

	void Awake ()
	{
		instance = this;
		gameObject.SetActiveRecursively(false);
	}

	public void ShowWindow (string message)
	{
		gameObject.SetActiveRecursively(true);
		text.Text = message;
	}

	public void HideWindow ()
	{
		gameObject.SetActiveRecursively(false);
	}
}
