/// <summary>
/// Holds the game's fixed tables in static fields shared by menus, networking and the data-server
/// calls. The item arrays list prefab names: ObjectPool lookups use them as keys, and IsItemOwned
/// compares them with owned items from the data server. Further tables cover game types, maps,
/// player counts and in-app purchases, then constants give the first port, the master-server name,
/// scene names and the data server's request paths. The arrays are readonly references, so their
/// elements can still be reassigned; DATA_SERVER_ADDRESS_ROOT is a settable field, and each request
/// appends a path constant to it.
/// </summary>
public static class Globals
{
	public static readonly string[] MAIN_WEAPONS = { "MAC10", "AK47", "M16", "SPAS12" };
	public static readonly string[] SIDE_ARMS = { "Beretta92", "DesertEagle" };
	public static readonly string[] WEAPON_ADDONS = { "Silencer", "ExtendedClip" };
	public static readonly string[] HEAD_ITEMS = { "CombatHelmet", "NightVisionGoggles" };
	public static readonly string[] TORSO_ITEMS = { "KevlarVest", "HeavyArmor" };
	public static readonly string[] GRENADES = { "FragGrenade", "Flashbang" };

	public static readonly GameTypeInfo[] GAME_TYPES = {
		new GameTypeInfo("FREE FOR ALL", GameType.FFA, 600, 20),
		new GameTypeInfo("TEAM DEATHMATCH", GameType.TDM, 600, 40)
	};

	public static readonly Map[] MAPS = {
		new Map("WAREHOUSE", "Warehouse"),
		new Map("DOCKS", "Docks"),
		new Map("ZOMBIE YARD", "ZombieYard")
	};

	public static readonly int[] PLAYER_COUNTS = { 2, 4, 6, 8 };

	// Sorted by points, so the first that covers a shortfall is the smallest.
	public static readonly IAP[] IAPs = {
		new IAP("points_500", "500 POINTS", "500 UNLOCK POINTS", 500),
		new IAP("points_1500", "1500 POINTS", "1500 UNLOCK POINTS", 1500),
		new IAP("points_5000", "5000 POINTS", "5000 UNLOCK POINTS", 5000)
	};

	public const int PORT_START_RANGE = 25001;
	public const string MASTER_SERVER_GAME_NAME = "TopDownShooter";
	public const string LOADING_SCREEN_SCENE_NAME = "Loading";
	public const string MAIN_MENU_SCENE_NAME = "MainMenu";

	// A setting: the data server's address, on this machine unless set otherwise.
	public static string DATA_SERVER_ADDRESS_ROOT = "http://localhost:8085/";
	public const string PLAYER_DATA_URL = "playerData";
	public const string PURCHASE_ITEM_URL = "purchaseItem";
	public const string VALIDATE_RECEIPT_URL = "validateReceipt";
}
