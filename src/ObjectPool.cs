/*
 * Looks up a prefab in the inspector list by object name; the first match wins, and no match gives
 * null.
 */
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
	public static ObjectPool instance;

	public GameObject[] prefabs = new GameObject[0];

	void Awake ()
	{
		instance = this;
	}

	public GameObject GetObjectPrefab (string prefabName)
	{
		foreach (GameObject prefab in prefabs)
		{
			if (prefab.name == prefabName)
				return prefab;
		}
		return null;
	}
}
