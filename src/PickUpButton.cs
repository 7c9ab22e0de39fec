using UnityEngine;

public class PickUpButton : MonoBehaviour
{
	public UIButton button;
	public GameObject gunImage;

	/// <summary>
	/// Shows the gun's image on the button in place of the last one.
	/// </summary>
	public void SetGun (GameObject image)
	{
		if (gunImage != null)
			Destroy(gunImage);
		gunImage = image;
		gunImage.transform.parent = button.transform;
		gunImage.transform.localPosition = Vector3.zero;
	}
}
