using UnityEngine;

public class Grenade : MonoBehaviour
{
	public string displayName;
	public string description;
	public GameObject HUDRepresentationPrefab;
	public Joystick3D hudPrefab;
	public Vector3 velocity;
	public CharacterBase thrower;
	public float fuseTime = 1.5f;
	public bool flash;
	public float radius = 5f;
	public float damage = 80f;

	void Update ()
	{
		transform.position = transform.position + velocity * Time.deltaTime;
	}

	/// <summary>
	/// Where the match is decided, a frag grenade hurts every character in its radius (the thrower
	/// is the killer), and a flashbang flashes the players near it.
	/// </summary>
	public void Explode ()
	{
		if (CharacterBase.Simulating())
		{
			if (!flash)
			{
				foreach (CharacterBase chara in CharacterBase.All().ToArray())
				{
					if (chara.spawned && (chara.transform.position - transform.position).magnitude <= radius)
						chara.TakeDamage(damage, thrower.uid);
				}
			}
			else if (NetworkController.instance != null)
			{
				NetworkController.instance.networkView.RPC("ReceiveFlashExplosion", RPCMode.All, transform.position, thrower.uid);
			}
		}
		Destroy(gameObject);
	}
}
