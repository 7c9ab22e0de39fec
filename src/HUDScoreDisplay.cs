/*
 * Shows the score text it is given, replacing the previous text.
 */
using UnityEngine;

public class HUDScoreDisplay : MonoBehaviour
{
	public SpriteText text;

	public void ReceiveUpdatedScores (string shortScores)
	{
		text.Text = shortScores;
	}
}
