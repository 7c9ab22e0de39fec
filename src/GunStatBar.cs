using UnityEngine;

/// <summary>
/// A bar that moves to its value at the given speed (a fraction of the bar per second).
/// </summary>
public class GunStatBar : MonoBehaviour
{
	public UIProgressBar bar;
	public float targetValue;
	public float speed;

	public void SetValue (float value, float barSpeed)
	{
		targetValue = value;
		speed = barSpeed;
	}

	void Update ()
	{
		bar.Value = Mathf.MoveTowards(bar.Value, targetValue, speed * Time.deltaTime);
	}
}
