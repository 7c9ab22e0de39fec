/*
 * Gun prefab data: name, description and menu pose; display values that LoadoutPrimaryMenu passes
 * to its detail panel; ammo counts that GunManager shows on the HUD.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
	public string displayName;
	public string description;
	public GameObject HUDRepresentationPrefab;
	public Vector3 menuPosition;
	public Vector3 menuRotation;
	public Vector3 menuScale = Vector3.one;

	public float displayDamageValue;
	public float displayAccuracyValue;
	public float displayRateOfFireValue;
	public float displayMobilityValue;
	public float displayCapacityValue;

	public int clipSize = 30;
	public int currentAmmo = 30;
	public int totalAmmo = 90;

	public float damage = 10f;
	public float range = 20f;
	public float rateOfFire = 5f;
}
