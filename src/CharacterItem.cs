/*
 * Plain data for a wearable item: its name, description, icon, menu pose, and displayed protection
 * and mobility values.
 */
using UnityEngine;

public class CharacterItem : MonoBehaviour
{
	public string displayName;
	public string description;
	public GameObject HUDRepresentationPrefab;
	public Vector3 menuPosition;
	public Vector3 menuRotation;
	public Vector3 menuScale = Vector3.one;
	public float displayProtectionValue;
	public float displayMobilityValue;
}
