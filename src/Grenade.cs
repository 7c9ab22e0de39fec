using UnityEngine;

public class Grenade : MonoBehaviour
{
	public string displayName;
	public string description;
	public GameObject HUDRepresentationPrefab;
	public Joystick3D hudPrefab;
	public Vector3 velocity;

	void Update ()
	{
		transform.position = transform.position + velocity * Time.deltaTime;
	}
}
