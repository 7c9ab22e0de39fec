using UnityEngine;

public class Aimer : MonoBehaviour
{
	public Vector3 currentAimDireciton = Vector3.forward;
	public GameObject grenadeArrow;

	void Start ()
	{
		DisableGrenadeArrow();
	}

	public void EnableGrenadeArrow ()
	{
		grenadeArrow.SetActiveRecursively(true);
	}

	public void DisableGrenadeArrow ()
	{
		grenadeArrow.SetActiveRecursively(false);
	}

	/// <summary>
	/// Points the arrow along the ground direction and stretches it by the strength.
	/// </summary>
	public void SetGrenadeArrowDirection (Vector3 direction, float strength)
	{
		grenadeArrow.transform.localEulerAngles = new Vector3(0, (float)(System.Math.Atan2(direction.x, direction.z) * 180 / System.Math.PI), 0);
		grenadeArrow.transform.localScale = new Vector3(1, 1, strength);
	}
}
