/*
 * Shows one score as "SCORE: " followed by the number.
 */
using UnityEngine;

public class HUDSurvivalScoreCounter : MonoBehaviour
{
	public SpriteText text;

	public void SetScore (int score)
	{
		text.Text = "SCORE: " + score;
	}
}
