using UnityEngine;

/// <summary>
/// Drives a bot's or zombie's character as a client's input would: toward the nearest enemy, aiming
/// at it; a bot fires once it is in range, a zombie bites what it touches.
/// </summary>
public class NetworkBotController : MonoBehaviour
{
	public CharacterBase character;
	public bool zombie = false;
	public float biteDamagePerSecond = 10f;
	public int commandID = 0;

	void Update ()
	{
		if (!CharacterBase.Simulating())
			return;
		if (character == null)
		{
			foreach (PlayerInfo info in NetworkController.instance.connectedPlayers)
			{
				if (info.botController == this)
					character = NetworkController.instance.GetCharacterForUID(info.uid);
			}
		}
		if (character == null || !character.spawned)
			return;

		CharacterBase enemy = NearestEnemy();
		ClientInputCommand command = new ClientInputCommand();
		command.commandID = ++commandID;
		command.time = Time.time;
		if (enemy != null)
		{
			Vector3 toEnemy = enemy.transform.position - character.transform.position;
			toEnemy.y = 0;
			command.moveDirection = toEnemy.normalized;
			command.aimDirection = toEnemy.normalized;
			if (zombie && character.GetComponent<Collider>().bounds.Intersects(enemy.GetComponent<Collider>().bounds))
				enemy.TakeDamage(biteDamagePerSecond * Time.deltaTime, character.uid);
			command.firing = !zombie && toEnemy.magnitude <= character.shooter.gun.range;
		}
		character.ReceiveClientInput(command);
	}

	public CharacterBase NearestEnemy ()
	{
		CharacterBase nearest = null;
		foreach (CharacterBase other in CharacterBase.All())
		{
			if (character.IsEnemy(other) && (nearest == null
				|| (other.transform.position - character.transform.position).magnitude < (nearest.transform.position - character.transform.position).magnitude))
				nearest = other;
		}
		return nearest;
	}
}
