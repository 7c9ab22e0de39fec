/// <summary>
/// Shared data definitions: plain structs and classes that carry store items, maps, game modes, gun
/// setups and per-tick client input, plus enums for teams, modes, camera and network settings, and
/// delegate signatures for menu and input callbacks. The only logic is in the constructors, which
/// copy their arguments into fields.
/// </summary>
public struct IAP
{
	public string id;
	public int unlockPoints;
	public string description;
	public string title;

	/// <summary>
	/// Arguments come in the order id, title, description, points, which differs from the field
	/// order. Callers must keep to it, because both text arguments are strings and a swap still
	/// compiles.
	/// </summary>
	public IAP (string _id, string _title, string _description, int _unlockPoints)
	{
		this.id = _id;
		this.title = _title;
		this.description = _description;
		this.unlockPoints = _unlockPoints;
	}
}



public struct Map
{
	public string name;
	public string sceneName;
	
	public Map (string mapName, string mapSceneName)
	{
		this.name = mapName;
		this.sceneName = mapSceneName;
	}
}

public struct GameTypeInfo
{
	public string name;
	public GameType type;
	public int	timeLimit;
	public int	scoreLimit;

	/// <summary>
	/// typeID fills the type field, and both limits are stored as given with no checks.
	/// </summary>
	public GameTypeInfo (string typeName, GameType typeID, int typeTimeLimit, int typeScoreLimit)
	{
		this.name			= typeName;
		this.type			= typeID;
		this.timeLimit		= typeTimeLimit;
		this.scoreLimit		= typeScoreLimit;
	}
}

public enum GameType { FFA, TDM }

public enum Team { GOOD, BAD }

public enum NetworkSyncType { AUTHORITATIVE, NON_AUTHORITATIVE }

public enum NetworkGameType { NORMAL, ZOMBIE }

public enum CharacterSkinType { GOOD, BAD }

public enum CameraMode { ANGLED_LOOK, ANGLED, TOP_DOWN_LOOK, TOP_DOWN }

public delegate void ArmoryMenuButtonDelegate (ArmoryMenuButton button);
public delegate void ArmoryButtonEnabledDelegate (ArmoryMenuItemButton button);
public delegate void ToggleButtonChangedDelegate (int newIndex);
public delegate void GrenadeThrowDelegate (UnityEngine.Vector3 screenPosition, bool tapped);
public delegate void LoadoutSelectDelegate ();
public delegate void ConfirmDelegate ();
public delegate void NoticeWindowDecisionHandler (bool confirmed);

public class ArmoryButtonData
{
	public string title;
	public bool owned;
}

public class EventNotificationData
{
	public string eventName;
	public int eventNumber;
}

public struct GunParams
{
	public string gun;
	public string[] addons;
}

public struct ClientInputCommand
{
	public int commandID;
	public UnityEngine.Vector3 moveDirection;
	public UnityEngine.Vector3 aimDirection;
	public bool firing;
	public float time;
}
