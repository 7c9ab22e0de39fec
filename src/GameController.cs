/*
 * Keeps one live instance in a static field, set in Awake and cleared in OnDestroy. Settings come
 * from the multiplayer manager at Awake or through SetClientSettings, which also starts the clock.
 * Kill events update the PlayerInfo records held by NetworkController. Only the server checks the
 * limits and calls EndGame, which sends the results to the other players so their
 * ReceiveGameResults can end the match locally.
 */
using UnityEngine;

/// <summary>
/// Runs the match: takes its settings, counts kills, deaths and scores, and ends it at the score or
/// time limit.
/// </summary>
public class GameController : MonoBehaviour
{
	public static GameController instance;

	public bool running = false;
	public bool teamGame = false;
	public GameSettings settings = new GameSettings();
	public int goodTeamScore;
	public int badTeamScore;
	public float startTime;

	void Awake ()
	{
		instance = this;
		if (MultiplayerGameManager.instance != null && MultiplayerGameManager.instance.settings != null)
			SetClientSettings(MultiplayerGameManager.instance.settings.gameSettings);
	}

	void OnDestroy ()
	{
		instance = null;
	}

	void Update ()
	{
		// A time limit of 0 or less turns the time check off.
		if (running && Network.isServer && settings.timeLimit > 0 && Time.time - startTime >= settings.timeLimit)
			EndGame();
	}

	public void SetClientSettings (GameSettings newSettings)
	{
		settings = newSettings;
		teamGame = settings.type == GameType.TDM;
		running = true;
		startTime = Time.time;
	}

	public void ReceiveGameEvent (GameEvent gameEvent)
	{
		if (!running)
			return;

		PlayerInfo killer = NetworkController.instance.GetInfoForUID(gameEvent.killerUID);
		PlayerInfo victim = NetworkController.instance.GetInfoForUID(gameEvent.victimUID);
		if (victim != null)
			victim.deaths++;
		// A self-kill, or a kill whose killer uid has no record, only adds a death.
		if (killer != null && killer != victim)
		{
			killer.kills++;
			killer.score++;
			// In a team game, any killer not on GOOD scores for BAD.
			if (teamGame && killer.team == Team.GOOD)
				goodTeamScore++;
			else if (teamGame)
				badTeamScore++;
		}

		if (gameEvent.killerUID == NetworkClientController.uid && gameEvent.killerUID != gameEvent.victimUID && HUDController.instance != null)
			HUDController.instance.ShowEventNotification("Kill", killer != null ? killer.kills : 0);

		if (Network.isServer && killer != null && settings.scoreLimit > 0)
		{
			// A team game tests the higher team score, otherwise the killer's own score. With a
			// limit of 10, reaching 10 ends the match.
			int score = teamGame ? Mathf.Max(goodTeamScore, badTeamScore) : killer.score;
			if (score >= settings.scoreLimit)
				EndGame();
		}
	}

	public string GetSerializedShortScores ()
	{
		if (teamGame)
			return "GOOD " + goodTeamScore + " - BAD " + badTeamScore;

		// Ties keep the earlier player. No players gives an empty string.
		PlayerInfo leader = null;
		foreach (PlayerInfo info in NetworkController.instance.connectedPlayers)
		{
			if (leader == null || info.score > leader.score)
				leader = info;
		}
		return leader == null ? "" : "LEADER: " + leader.name + " " + leader.score;
	}

	public void EndGame ()
	{
		running = false;
		MPGameResults results = new MPGameResults();
		results.gameType = settings.type;
		results.goodTeamScore = goodTeamScore;
		results.badTeamScore = badTeamScore;
		foreach (PlayerInfo info in NetworkController.instance.connectedPlayers)
		{
			MPPlayerData data = new MPPlayerData();
			data.uid = info.uid;
			data.name = info.name;
			data.team = info.team;
			data.score = info.score;
			data.kills = info.kills;
			data.deaths = info.deaths;
			results.players.Add(data);
		}
		NetworkController.instance.EndGame(results);
		// The server ends its own match first, then sends the results to everyone else.
		networkView.RPC("ReceiveGameResults", RPCMode.Others, results.Serialize());
	}

	/// <summary>
	/// A client's end of the match: the server's results.
	/// </summary>
	[RPC] public void ReceiveGameResults (string serializedResults)
	{
		running = false;
		NetworkController.instance.EndGame(MPGameResults.Deserialize(serializedResults));
	}
}
