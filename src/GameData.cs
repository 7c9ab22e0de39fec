/*
 * Turns game data into XML strings and back: loadouts, scoreboard rows, kill events, match
 * settings and match results, next to plain holders for network settings, per-player records and
 * the player's shop data. Each Serialize builds its string by concatenation, passing free text
 * through SecurityElement.Escape. Each Deserialize parses with CharacterParams.Load and reads
 * elements by path. Enums are written with their member names and read back with Enum.Parse, and
 * ints are read with int.Parse. A missing element or an unparsable value throws, because the null
 * result of SelectSingleNode is read without a check.
 */
using System.Collections.Generic;
using System.Security;
using System.Xml;
using UnityEngine;

/// <summary>
/// A loadout: guns with their addons, worn items and the grenade; serialized as XML like PlayerInfo.
/// </summary>
public class CharacterParams
{
	public int uid;
	public string name = "";
	public Team team;
	public CharacterSkinType skinType;
	/// <summary>
	/// Both arrays start empty rather than null, so Serialize's loops work on a fresh instance,
	/// where foreach over null would throw.
	/// </summary>
	public GunParams[] weapons = new GunParams[0];
	public string[] items = new string[0];
	public string grenade = "";

	public string Serialize ()
	{
		// Only the name is escaped here; uid is a number and team and skin write enum member
		// names, which Deserialize parses back.
		string s = "<params><uid>" + uid + "</uid><name>" + SecurityElement.Escape(name) + "</name><team>" + team + "</team><skin>" + skinType + "</skin>";
		foreach (GunParams gun in weapons)
		{
			s += "<gun><name>" + SecurityElement.Escape(gun.gun) + "</name>";
			// A null addons array writes no addon element, and Deserialize then yields an empty
			// array, so null comes back as empty.
			foreach (string addon in gun.addons ?? new string[0])
				s += "<addon>" + SecurityElement.Escape(addon) + "</addon>";
			s += "</gun>";
		}
		foreach (string item in items)
			s += "<item>" + SecurityElement.Escape(item) + "</item>";
		// A null grenade is written as an empty element and read back as "", which
		// GunManager.Equip treats as no grenade.
		return s + "<grenade>" + SecurityElement.Escape(grenade ?? "") + "</grenade></params>";
	}

	public static CharacterParams Deserialize (string serialized)
	{
		XmlDocument xmlDoc = Load(serialized);
		CharacterParams p = new CharacterParams();
		// For "<uid>abc</uid>" int.Parse throws FormatException, and a missing uid element throws
		// NullReferenceException; nothing here catches either.
		p.uid = int.Parse(xmlDoc.SelectSingleNode("params/uid").InnerText);
		p.name = xmlDoc.SelectSingleNode("params/name").InnerText;
		p.team = (Team)System.Enum.Parse(typeof(Team), xmlDoc.SelectSingleNode("params/team").InnerText);
		p.skinType = (CharacterSkinType)System.Enum.Parse(typeof(CharacterSkinType), xmlDoc.SelectSingleNode("params/skin").InnerText);
		List<GunParams> guns = new List<GunParams>();
		foreach (XmlNode node in xmlDoc.SelectNodes("params/gun"))
		{
			// GunParams is used as a value type: both fields are assigned before the copy goes
			// into the list.
			GunParams gun;
			gun.gun = node.SelectSingleNode("name").InnerText;
			// The path is relative to this gun node, so each gun gets only its own addon elements.
			gun.addons = Texts(node.SelectNodes("addon"));
			guns.Add(gun);
		}
		p.weapons = guns.ToArray();
		// "params/item" matches only direct children of params, so addon elements inside gun never
		// count as items.
		p.items = Texts(xmlDoc.SelectNodes("params/item"));
		p.grenade = xmlDoc.SelectSingleNode("params/grenade").InnerText;
		return p;
	}

	/// <summary>
	/// Every Deserialize in this file parses through here; with XmlResolver set to null, no
	/// external resource is fetched while parsing.
	/// </summary>
	public static XmlDocument Load (string serialized)
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(serialized);
		return xmlDoc;
	}

	/// <summary>
	/// Keeps document order; an empty node list gives an empty array.
	/// </summary>
	static string[] Texts (XmlNodeList nodes)
	{
		List<string> texts = new List<string>();
		foreach (XmlNode node in nodes)
			texts.Add(node.InnerText);
		return texts.ToArray();
	}
}

/// <summary>
/// One line of the scoreboard; score, kills and deaths travel as text.
/// </summary>
public class ScoreData
{
	public string name;
	/// <summary>
	/// score, kills and deaths are written without escaping, so they are expected to be plain text
	/// such as numbers; a '&lt;' in one would make the parse in DeserializeScores throw.
	/// </summary>
	public string score;
	public string kills;
	public string deaths;
	public int ping;
	/// <summary>
	/// Decides whether a team element is written at all; on read, its absence sets this false and
	/// leaves team at its default.
	/// </summary>
	public bool useTeam;
	public Team team;

	public static string SerializeScores (ScoreData[] scores)
	{
		string s = "<scores>";
		foreach (ScoreData sd in scores)
		{
			// Example: name "A&B", score "10", kills "3", deaths "1", ping 50, useTeam false gives
			// <player><name>A&amp;B</name><score>10</score><kills>3</kills><deaths>1</deaths><ping>50</ping></player>.
			s += "<player><name>" + SecurityElement.Escape(sd.name) + "</name><score>" + sd.score + "</score><kills>" + sd.kills + "</kills><deaths>" + sd.deaths
				+ "</deaths><ping>" + sd.ping + "</ping>" + (sd.useTeam ? "<team>" + sd.team + "</team>" : "") + "</player>";
		}
		return s + "</scores>";
	}

	public static ScoreData[] DeserializeScores (string serialized)
	{
		List<ScoreData> scores = new List<ScoreData>();
		// "<scores></scores>" yields an empty array.
		foreach (XmlNode node in CharacterParams.Load(serialized).SelectNodes("scores/player"))
		{
			ScoreData sd = new ScoreData();
			sd.name = node.SelectSingleNode("name").InnerText;
			sd.score = node.SelectSingleNode("score").InnerText;
			sd.kills = node.SelectSingleNode("kills").InnerText;
			sd.deaths = node.SelectSingleNode("deaths").InnerText;
			sd.ping = int.Parse(node.SelectSingleNode("ping").InnerText);
			XmlNode team = node.SelectSingleNode("team");
			sd.useTeam = team != null;
			if (sd.useTeam)
				sd.team = (Team)System.Enum.Parse(typeof(Team), team.InnerText);
			scores.Add(sd);
		}
		return scores.ToArray();
	}
}

/// <summary>
/// A kill: the killer's and the victim's uid.
/// </summary>
public class GameEvent
{
	public int killerUID;
	public int victimUID;

	public string Serialize ()
	{
		return "<event><killer>" + killerUID + "</killer><victim>" + victimUID + "</victim></event>";
	}

	public static GameEvent Deserialize (string serialized)
	{
		XmlDocument xmlDoc = CharacterParams.Load(serialized);
		GameEvent e = new GameEvent();
		e.killerUID = int.Parse(xmlDoc.SelectSingleNode("event/killer").InnerText);
		e.victimUID = int.Parse(xmlDoc.SelectSingleNode("event/victim").InnerText);
		return e;
	}
}

/// <summary>
/// Match rules; limits of 0 mean none, the time limit is in seconds.
/// </summary>
public class GameSettings
{
	public GameType type = GameType.FFA;
	public int scoreLimit;
	public int timeLimit;

	public string Serialize ()
	{
		return "<settings><type>" + type + "</type><score>" + scoreLimit + "</score><time>" + timeLimit + "</time></settings>";
	}

	public static GameSettings Deserialize (string serialized)
	{
		XmlDocument xmlDoc = CharacterParams.Load(serialized);
		GameSettings settings = new GameSettings();
		settings.type = (GameType)System.Enum.Parse(typeof(GameType), xmlDoc.SelectSingleNode("settings/type").InnerText);
		settings.scoreLimit = int.Parse(xmlDoc.SelectSingleNode("settings/score").InnerText);
		settings.timeLimit = int.Parse(xmlDoc.SelectSingleNode("settings/time").InnerText);
		return settings;
	}
}

/// <summary>
/// No serialization of its own; gameSettings starts as a new GameSettings, so it is not null by
/// default.
/// </summary>
public class MPGameSettings
{
	public string gameName;
	public GameType gameType;
	public string mapName;
	public int port;
	public int maxPlayers;
	public string masterServerGameName;
	public string region;
	public GameSettings gameSettings = new GameSettings();
}

public class MPPlayerData
{
	public int uid;
	public string name;
	public Team team;
	public int score;
	public int kills;
	public int deaths;
}

public class MPGameResults
{
	public GameType gameType;
	public int goodTeamScore;
	public int badTeamScore;
	public List<MPPlayerData> players = new List<MPPlayerData>();

	public string Serialize ()
	{
		// Both team scores are always written, even for FFA; InGameMenuController.ShowEndGame
		// shows them only for TDM.
		string s = "<results><type>" + gameType + "</type><good>" + goodTeamScore + "</good><bad>" + badTeamScore + "</bad>";
		foreach (MPPlayerData p in players)
		{
			s += "<player><uid>" + p.uid + "</uid><name>" + SecurityElement.Escape(p.name) + "</name><team>" + p.team + "</team><score>" + p.score
				+ "</score><kills>" + p.kills + "</kills><deaths>" + p.deaths + "</deaths></player>";
		}
		return s + "</results>";
	}

	public static MPGameResults Deserialize (string serialized)
	{
		XmlDocument xmlDoc = CharacterParams.Load(serialized);
		MPGameResults results = new MPGameResults();
		results.gameType = (GameType)System.Enum.Parse(typeof(GameType), xmlDoc.SelectSingleNode("results/type").InnerText);
		results.goodTeamScore = int.Parse(xmlDoc.SelectSingleNode("results/good").InnerText);
		results.badTeamScore = int.Parse(xmlDoc.SelectSingleNode("results/bad").InnerText);
		foreach (XmlNode node in xmlDoc.SelectNodes("results/player"))
		{
			MPPlayerData p = new MPPlayerData();
			p.uid = int.Parse(node.SelectSingleNode("uid").InnerText);
			p.name = node.SelectSingleNode("name").InnerText;
			p.team = (Team)System.Enum.Parse(typeof(Team), node.SelectSingleNode("team").InnerText);
			p.score = int.Parse(node.SelectSingleNode("score").InnerText);
			p.kills = int.Parse(node.SelectSingleNode("kills").InnerText);
			p.deaths = int.Parse(node.SelectSingleNode("deaths").InnerText);
			results.players.Add(p);
		}
		return results;
	}
}

public class MPPlayerInfo
{
	public NetworkPlayer player;
	public string name;
	public int uid;

	/// <summary>
	/// One counter with PlayerInfo, so players and bots never share a uid.
	/// </summary>
	public static int GetNewUID ()
	{
		return PlayerInfo.GetNewUID();
	}
}

/// <summary>
/// GameDataManager.FetchPlayerData fills this from the data server; it replaces ownedItems and
/// clears shopPrices before refilling it.
/// </summary>
public class PlayerData
{
	/// <summary>
	/// Stays "" until GameDataManager.Awake copies the id from PlayerPrefs.
	/// </summary>
	public string id = "";
	public int unlockPoints;
	public List<string> ownedItems = new List<string>();
	public Dictionary<string, int> shopPrices = new Dictionary<string, int>();
}
