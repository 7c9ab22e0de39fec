using UnityEngine;

/// <summary>
/// Follows the local character from the angle its mode names; the LOOK modes lead along the aim.
/// </summary>
public class CameraController : MonoBehaviour
{
	public CameraMode mode = CameraMode.ANGLED_LOOK;
	public float height = 12f;
	public float lookAhead = 3f;

	void Update ()
	{
		CharacterBase target = NetworkClientController.instance != null ? NetworkClientController.instance.character : null;
		if (target == null)
			return;

		bool angled = mode == CameraMode.ANGLED || mode == CameraMode.ANGLED_LOOK;
		bool look = mode == CameraMode.ANGLED_LOOK || mode == CameraMode.TOP_DOWN_LOOK;
		Vector3 offset = angled ? new Vector3(0, height, -height / 2) : new Vector3(0, height, 0);
		if (look)
			offset = offset + target.aimer.currentAimDireciton.normalized * lookAhead;
		transform.position = target.transform.position + offset;
		transform.localEulerAngles = new Vector3(angled ? 60 : 90, 0, 0);
	}
}
