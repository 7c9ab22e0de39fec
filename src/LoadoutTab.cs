using UnityEngine;

public class LoadoutTab : MonoBehaviour
{
	public Transform displayImageContainer;
	public GameObject displayImage;
	
	/// <summary>
	/// Destroys the previous image, then takes ownership of newImage; passing null fails at the
	/// parent assignment.
	/// </summary>
	public void SetDisplayImage( GameObject newImage )
	{
		// if an image exists, delete it
		if( displayImage != null ) {
			Destroy( displayImage );
		}
		
		// then set the new one
		displayImage = newImage;
		// Scale is reset after reparenting so the image takes the container's size rather than
		// keeping its old one.
		displayImage.transform.parent = displayImageContainer;
		displayImage.transform.localScale = Vector3.one;
		displayImage.transform.localPosition = Vector3.zero;
	}
}
