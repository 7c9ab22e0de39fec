/*
 * Shows or hides the whole indicator and sets the bar's value as given.
 */
using UnityEngine;

public class HUDCaptureIndicator : MonoBehaviour
{
	public UIProgressBar bar;

	public void Show ()
	{
		gameObject.SetActiveRecursively(true);
	}

	public void SetPercent (float percent)
	{
		bar.Value = percent;
	}

	public void Hide ()
	{
		gameObject.SetActiveRecursively(false);
	}
}
