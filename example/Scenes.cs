// The host's scene builders and placeholder prefabs (blank art): what the engine's scene files
// would hold, built in code and wired as the inspector would wire them.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Placeholder prefabs assigned inside the Engine.Prefab callback in Register and read by the
	/// scene builders, so a scene built before that callback has run would get null prefabs.
	/// </summary>
	static GameObject submenuButtonPrefab, noneDisplayPrefab, playerPrefab, zombiePrefab, receiverPrefab, botPrefab, zombieBotPrefab, inGameMenusPrefab;

	/// <summary>
	/// Maps scene names to their builders, builds every placeholder prefab, and creates the object
	/// pool and the game data and multiplayer managers.
	/// </summary>
	public static void Register()
	{
		Engine.scenes[Globals.MAIN_MENU_SCENE_NAME] = MainMenu;
		Engine.scenes[Globals.LOADING_SCREEN_SCENE_NAME] = Loading;
		foreach (Map map in Globals.MAPS)
		{
			// The flag is a fresh local on each pass, so each lambda keeps its own map's value.
			// Only the map whose scene is named ZombieYard gets the zombie setup.
			bool zombies = map.sceneName == "ZombieYard";
			Engine.scenes[map.sceneName] = () => MapScene(zombies);
		}
		// Survival is not in the map list, so its builder is registered by name here.
		Engine.scenes["Survival"] = Survival;

		// The callback fills this list, and it is copied into the pool's prefab array further
		// down. The array gets whatever the list holds at that moment.
		List<GameObject> items = new List<GameObject>();
		Engine.Prefab(() =>
		{
			// Side arms carry on the main weapons' index, so their stats keep rising. With three
			// main weapons, the first side arm gets index 3 and a clip of 50.
			for (int i = 0; i < Globals.MAIN_WEAPONS.Length; i++) items.Add(GunPrefab(Globals.MAIN_WEAPONS[i], i));
			for (int i = 0; i < Globals.SIDE_ARMS.Length; i++) items.Add(GunPrefab(Globals.SIDE_ARMS[i], Globals.MAIN_WEAPONS.Length + i));
			foreach (string addon in Globals.WEAPON_ADDONS) items.Add(Make(addon, null));
			// Head items gain protection and lose mobility along the list: 0.6/0.4, 0.8/0.3,
			// 1.0/0.2 for the first three.
			for (int i = 0; i < Globals.HEAD_ITEMS.Length; i++) items.Add(ItemPrefab(Globals.HEAD_ITEMS[i], 0.6f + 0.2f * i, 0.4f - 0.1f * i));
			// Torso items step more steeply: 0.5/0.3, 0.8/0.2, 1.1/0.1 for the first three.
			for (int i = 0; i < Globals.TORSO_ITEMS.Length; i++) items.Add(ItemPrefab(Globals.TORSO_ITEMS[i], 0.5f + 0.3f * i, 0.3f - 0.1f * i));
			foreach (string grenade in Globals.GRENADES)
			{
				Grenade g = Add<Grenade>(grenade, null);
				g.displayName = Display(grenade);
				g.description = "A " + Display(grenade) + ".";
				// A grenade gets a plain icon for the HUD and a joystick labelled GRENADE as its
				// in-game control.
				g.HUDRepresentationPrefab = Icon("grenadeIcon", g.displayName, false);
				g.hudPrefab = Joystick("grenadeButton", "GRENADE", null);
				// Only the grenade named Flashbang flashes. The test is an exact string match.
				g.flash = grenade == "Flashbang";
				items.Add(g.gameObject);
			}
			// The submenu button and the none display are made before InGameMenusPrefab, because
			// its loadout menu reads both fields.
			submenuButtonPrefab = SubmenuButtonPrefab();
			noneDisplayPrefab = Make("none", null);
			playerPrefab = CharacterPrefab("player");
			zombiePrefab = CharacterPrefab("zombie");
			receiverPrefab = Make("receiver", null);
			receiverPrefab.AddComponent<NetworkView>();
			receiverPrefab.AddComponent<NetworkClientReceiver>();
			botPrefab = Add<NetworkBotController>("botController", null).gameObject;
			// SpawnCharacter restores life from originalLife, and an empty loadout keeps the
			// prefab's team. Setting both values here means every zombie spawns on the BAD team
			// with 30 life.
			CharacterBase zombie = zombiePrefab.GetComponent<CharacterBase>();
			zombie.team = Team.BAD;
			zombie.life = zombie.originalLife = 30;
			zombieBotPrefab = Add<NetworkBotController>("zombieBotController", null).gameObject;
			zombieBotPrefab.GetComponent<NetworkBotController>().zombie = true;
			inGameMenusPrefab = InGameMenusPrefab();
			return null;
		});

		// Only the pool is passed to DontDestroyOnLoad here. The two managers below get no such
		// call in this code.
		ObjectPool pool = Add<ObjectPool>("objectPool", null);
		pool.prefabs = items.ToArray();
		Object.DontDestroyOnLoad(pool);
		Add<GameDataManager>("gameData", null);
		Add<MultiplayerGameManager>("multiplayer", null);
	}

	/// <summary>
	/// Puts a space between a lowercase letter and a following capital or digit, then upper-cases
	/// the result: "FragGrenade" gives "FRAG GRENADE", "Mp5" gives "MP 5", and "AK47" stays "AK47".
	/// </summary>
	static string Display(string prefabName)
	{
		return System.Text.RegularExpressions.Regex.Replace(prefabName, "([a-z])([A-Z0-9])", "$1 $2").ToUpper();
	}

	/// <summary>
	/// With no parent the object stays at the scene root. With a parent its local position is
	/// zeroed, so it sits on the parent's origin.
	/// </summary>
	public static GameObject Make(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
		}
		return go;
	}

	/// <summary>
	/// Makes a new object and attaches one T to it. The new() constraint lets the same helper serve
	/// every component type used here.
	/// </summary>
	static T Add<T>(string name, Transform parent) where T : Component, new()
	{
		return Make(name, parent).AddComponent<T>();
	}

	static SpriteText Label(string name, Transform parent, string text)
	{
		// The SpriteText and its Renderer share one object, and the text is set after both exist.
		SpriteText label = Add<SpriteText>(name, parent);
		label.gameObject.AddComponent<Renderer>();
		label.Text = text;
		return label;
	}

	static UIButton Button(string name, Transform parent)
	{
		return Add<UIButton>(name, parent);
	}

	/// <summary>
	/// The toggle's UIButton sits on the toggle's own object, while its caption is a child label
	/// named after the toggle plus "Label".
	/// </summary>
	static LabelToggleButton Toggle(string name, Transform parent)
	{
		LabelToggleButton toggle = Add<LabelToggleButton>(name, parent);
		toggle.button = toggle.gameObject.AddComponent<UIButton>();
		toggle.text = Label(name + "Label", toggle.transform, "");
		return toggle;
	}

	/// <summary>
	/// The stat bar's progress bar sits on the same object, so moving or hiding the stat moves or
	/// hides the bar too.
	/// </summary>
	static GunStatBar Bar(string name, Transform parent)
	{
		GunStatBar bar = Add<GunStatBar>(name, parent);
		bar.bar = bar.gameObject.AddComponent<UIProgressBar>();
		return bar;
	}

	/// <summary>
	/// Icons are root-level objects. Only weapon icons are made clickable, by passing true to get a
	/// UIButton.
	/// </summary>
	static GameObject Icon(string name, string text, bool button)
	{
		GameObject icon = Make(name, null);
		if (button) icon.AddComponent<UIButton>();
		Label(name + "Label", icon.transform, text);
		return icon;
	}

	/// <summary>
	/// All stats are linear in the index. For index 2: damage bar 0.5, rate bar 0.6, mobility bar
	/// 0.5, clip 40, current ammo 35, total 120, damage 14, range 19.
	/// </summary>
	static GameObject GunPrefab(string name, int index)
	{
		Gun gun = Add<Gun>(name, null);
		gun.displayName = Display(name);
		gun.description = "The " + gun.displayName + ".";
		gun.HUDRepresentationPrefab = Icon("weaponButton", gun.displayName, true);
		gun.displayDamageValue = 0.3f + 0.1f * index;
		gun.displayAccuracyValue = 0.5f;
		gun.displayRateOfFireValue = 0.8f - 0.1f * index;
		gun.displayMobilityValue = 0.7f - 0.1f * index;
		gun.displayCapacityValue = 0.6f;
		gun.clipSize = 20 + 10 * index;
		// A clip that is not full, so a reload shows.
		gun.currentAmmo = gun.clipSize - 5;
		gun.totalAmmo = gun.clipSize * 3;
		gun.damage = 10 + 2 * index;
		gun.range = 15 + 2 * index;
		gun.rateOfFire = 3;
		return gun.gameObject;
	}

	static GameObject ItemPrefab(string name, float protection, float mobility)
	{
		CharacterItem item = Add<CharacterItem>(name, null);
		item.displayName = Display(name);
		item.description = "The " + item.displayName + ".";
		item.HUDRepresentationPrefab = Icon("itemIcon", item.displayName, false);
		item.displayProtectionValue = protection;
		item.displayMobilityValue = mobility;
		return item.gameObject;
	}

	/// <summary>
	/// The knob and background are children of the stick. The 100-by-100 collider on the background
	/// matches a radius of 50, and inputs under a tenth of that radius fall in the deadzone.
	/// </summary>
	static Joystick3D Joystick(string name, string label, Transform parent)
	{
		Joystick3D joystick = Add<Joystick3D>(name, parent);
		joystick.joystick = Make(name + "Knob", joystick.transform);
		joystick.bg = Make(name + "Background", joystick.transform);
		joystick.bg.AddComponent<Collider>().size = new Vector3(100, 100, 1);
		Label(name + "Label", joystick.bg.transform, label);
		joystick.radius = 50;
		joystick.deadzone = 0.1f;
		return joystick;
	}

	/// <summary>
	/// Each loadout entry is a radio button with a lock button and a caption. Yellow and grey are
	/// the colours for its true and false states.
	/// </summary>
	static GameObject SubmenuButtonPrefab()
	{
		LoadoutSubmenuButton entry = Add<LoadoutSubmenuButton>("entry", null);
		entry.button = entry.gameObject.AddComponent<UIRadioBtn>();
		entry.lockImage = Button("lock", entry.transform);
		entry.text = Label("label", entry.transform, "");
		entry.trueColor = new Color(1, 1, 0);
		entry.falseColor = new Color(0.5f, 0.5f, 0.5f);
		return entry.gameObject;
	}

	/// <summary>
	/// Each component is linked back to the character it belongs to. Guns go under the "guns"
	/// child, and the grenade arrow child is hidden by Aimer.Start until a throw is aimed.
	/// </summary>
	static GameObject CharacterPrefab(string name)
	{
		CharacterBase character = Add<CharacterBase>(name, null);
		GameObject go = character.gameObject;
		go.AddComponent<NetworkView>();
		go.AddComponent<Collider>();
		character.gunManager = go.AddComponent<GunManager>();
		character.gunManager.character = character;
		character.gunManager.gunContainer = Make("guns", go.transform).transform;
		character.shooter = go.AddComponent<Shooter>();
		character.shooter.character = character;
		character.aimer = go.AddComponent<Aimer>();
		character.aimer.grenadeArrow = Make("grenadeArrow", go.transform);
		return go;
	}

	/// <summary>
	/// Every submenu copies the shared entry prefab and places its entries directly under itself.
	/// </summary>
	static LoadoutSubMenu SubMenu(string name, Transform parent)
	{
		LoadoutSubMenu menu = Add<LoadoutSubMenu>(name, parent);
		menu.buttonPrefab = submenuButtonPrefab;
		menu.buttonContainer = menu.transform;
		return menu;
	}

	static LoadoutTab Tab(string name, Transform parent)
	{
		LoadoutTab tab = Add<LoadoutTab>(name, parent);
		tab.displayImageContainer = tab.transform;
		return tab;
	}

	static LoadoutGunDetail GunDetail(string prefix, Transform parent)
	{
		LoadoutGunDetail detail = Add<LoadoutGunDetail>(prefix + "Detail", parent);
		detail.gunDisplayContainer = Make(prefix + "Preview", detail.transform).transform;
		detail.damageBar = Bar(prefix + "Damage", detail.transform);
		detail.rofBar = Bar(prefix + "RateOfFire", detail.transform);
		detail.mobilityBar = Bar(prefix + "Mobility", detail.transform);
		detail.capacityBar = Bar(prefix + "Capacity", detail.transform);
		detail.accuracyBar = Bar(prefix + "Accuracy", detail.transform);
		detail.extraStat = Label(prefix + "Description", detail.transform, "");
		return detail;
	}

	static LoadoutItemDetail ItemDetail(string prefix, Transform parent)
	{
		LoadoutItemDetail detail = Add<LoadoutItemDetail>(prefix + "Detail", parent);
		detail.itemDisplayContainer = Make(prefix + "Preview", detail.transform).transform;
		detail.protectionBar = Bar(prefix + "Protection", detail.transform);
		detail.mobilityBar = Bar(prefix + "Mobility", detail.transform);
		detail.extraStat = Label(prefix + "Description", detail.transform, "");
		return detail;
	}

	/// <summary>
	/// The in-game copy gets a null panel manager and close panel. The main menu passes its own
	/// manager and main panel.
	/// </summary>
	static LoadoutMenu Loadout(Transform parent, UIPanelManager manager, UIPanel closePanel)
	{
		LoadoutMenu loadout = Add<LoadoutMenu>("loadoutMenu", parent);
		loadout.gameObject.AddComponent<UIPanel>();
		Transform t = loadout.transform;
		loadout.panelManager = manager;
		loadout.closePanel = closePanel;
		loadout.confirmButton = Button("confirmButton", t);
		loadout.unlockPointsText = Label("unlockPoints", t, "");
		loadout.primaryTab = Tab("primaryTab", t);
		loadout.secondaryTab = Tab("secondaryTab", t);
		loadout.helmetTab = Tab("helmetTab", t);
		loadout.armorTab = Tab("armorTab", t);
		loadout.grenadeTab = Tab("grenadeTab", t);

		loadout.primaryMenu = Add<LoadoutPrimaryMenu>("primaryMenu", t);
		loadout.secondaryMenu = Add<LoadoutSecondaryMenu>("secondaryMenu", t);
		// The secondary menu fits in this array, so LoadoutSecondaryMenu derives from
		// LoadoutPrimaryMenu. The prefix is picked by comparing references, and both menus get the
		// same set of children.
		foreach (LoadoutPrimaryMenu guns in new LoadoutPrimaryMenu[] { loadout.primaryMenu, loadout.secondaryMenu })
		{
			string prefix = guns == loadout.primaryMenu ? "primary" : "secondary";
			guns.loadoutMenu = loadout;
			guns.itemMenu = SubMenu(prefix + "Guns", guns.transform);
			guns.addonMenu = SubMenu(prefix + "Addons", guns.transform);
			guns.itemDetail = GunDetail(prefix, guns.transform);
		}
		loadout.helmetMenu = Add<LoadoutHelmetMenu>("helmetMenu", t);
		loadout.helmetMenu.loadoutMenu = loadout;
		loadout.helmetMenu.itemMenu = SubMenu("helmets", loadout.helmetMenu.transform);
		loadout.helmetMenu.itemDetail = ItemDetail("helmet", loadout.helmetMenu.transform);
		loadout.helmetMenu.noneDisplayPrefab = noneDisplayPrefab;
		loadout.vestMenu = Add<LoadoutVestMenu>("vestMenu", t);
		loadout.vestMenu.loadoutMenu = loadout;
		loadout.vestMenu.itemMenu = SubMenu("vests", loadout.vestMenu.transform);
		loadout.vestMenu.itemDetail = ItemDetail("vest", loadout.vestMenu.transform);
		loadout.vestMenu.noneDisplayPrefab = noneDisplayPrefab;
		// The grenade detail gets no stat bars, only a preview container and a description label.
		loadout.grenadeMenu = Add<LoadoutGrenadeMenu>("grenadeMenu", t);
		loadout.grenadeMenu.loadoutMenu = loadout;
		loadout.grenadeMenu.itemMenu = SubMenu("grenades", loadout.grenadeMenu.transform);
		loadout.grenadeMenu.itemDetail = Add<LoadoutGrenadeDetail>("grenadeDetail", loadout.grenadeMenu.transform);
		loadout.grenadeMenu.itemDetail.itemDisplayContainer = Make("grenadePreview", loadout.grenadeMenu.itemDetail.transform).transform;
		loadout.grenadeMenu.itemDetail.extraStat = Label("grenadeDescription", loadout.grenadeMenu.itemDetail.transform, "");
		loadout.grenadeMenu.noneDisplayPrefab = noneDisplayPrefab;
		return loadout;
	}

	/// <summary>
	/// The pause, spawn, loadout and end-game panels all sit under one panel manager. The loadout
	/// panel is the UIPanel that Loadout adds to its own object.
	/// </summary>
	static GameObject InGameMenusPrefab()
	{
		InGameMenuController menus = Add<InGameMenuController>("inGameMenus", null);
		menus.panelManager = Add<UIPanelManager>("menuPanels", menus.transform);
		Transform panels = menus.panelManager.transform;
		menus.pausePanel = Add<UIPanel>("pausePanel", panels);
		Label("pauseTitle", menus.pausePanel.transform, "PAUSED");
		menus.resumeButton = Button("resumeButton", menus.pausePanel.transform);
		menus.leaveButton = Button("leaveButton", menus.pausePanel.transform);
		menus.scoreboardText = Label("scoreboard", menus.pausePanel.transform, "");
		menus.spawnPanel = Add<UIPanel>("spawnPanel", panels);
		Label("spawnTitle", menus.spawnPanel.transform, "YOU DIED");
		menus.spawnButton = Button("spawnButton", menus.spawnPanel.transform);
		menus.loadoutMenu = Loadout(panels, null, null);
		menus.loadoutPanel = menus.loadoutMenu.GetComponent<UIPanel>();
		menus.endGamePanel = Add<UIPanel>("endGamePanel", panels);
		menus.endTitleText = Label("endTitle", menus.endGamePanel.transform, "");
		menus.endResultText = Label("endResult", menus.endGamePanel.transform, "");
		menus.endWinText = Label("endWin", menus.endGamePanel.transform, "");
		menus.endLeaveButton = Button("endLeaveButton", menus.endGamePanel.transform);
		return menus.gameObject;
	}

	/// <summary>
	/// The purchase, notice and status windows are root-level objects. Every scene builder except
	/// Loading calls this.
	/// </summary>
	static void Windows()
	{
		LoadoutPurchaseMenu purchase = Add<LoadoutPurchaseMenu>("purchaseMenu", null);
		purchase.titleText = Label("purchaseTitle", purchase.transform, "");
		purchase.descriptionText = Label("purchaseDescription", purchase.transform, "");
		purchase.protectionBar = Bar("purchaseProtection", purchase.transform);
		purchase.mobilityBar = Bar("purchaseMobility", purchase.transform);
		purchase.buyButton = Button("buyButton", purchase.transform);
		purchase.cancelButton = Button("cancelButton", purchase.transform);

		NoticeWindow notice = Add<NoticeWindow>("noticeWindow", null);
		notice.text = Label("noticeText", notice.transform, "");
		notice.yesButton = Button("yesButton", notice.transform);
		notice.yesText = Label("yesLabel", notice.yesButton.transform, "");
		notice.noButton = Button("noButton", notice.transform);
		notice.noText = Label("noLabel", notice.noButton.transform, "");

		StatusWindow status = Add<StatusWindow>("statusWindow", null);
		status.text = Label("statusText", status.transform, "");
	}

	/// <summary>
	/// The game camera becomes Camera.main, viewed top-down on maps and not in the main menu. The
	/// returned HUD camera is the one UIManager casts rays from.
	/// </summary>
	static Camera Cameras(bool topDown)
	{
		Camera game = Add<Camera>("gameCamera", null);
		game.topDown = topDown;
		game.pixelsPerUnit = 20;
		Camera.main = game;
		Camera hud = Add<Camera>("hudCamera", null);
		Add<UIManager>("uiManager", null).rayCamera = hud;
		return hud;
	}

	/// <summary>
	/// The x offset keeps the online and bot-match menus apart. localGame marks the bot match.
	/// </summary>
	static void CreateMenu(string name, bool localGame, float x, string map, string type, string players, string create)
	{
		CreateGameMenu menu = Add<CreateGameMenu>(name, null);
		menu.transform.localPosition = new Vector3(x, 0, 0);
		menu.localGame = localGame;
		menu.mapButton = Toggle(map, menu.transform);
		menu.typeButton = Toggle(type, menu.transform);
		menu.playersButton = Toggle(players, menu.transform);
		menu.createGameButton = Button(create, menu.transform);
	}

	/// <summary>
	/// The loadout panel is the manager's current panel, and the main panel is what the loadout
	/// closes back to.
	/// </summary>
	static void MainMenu()
	{
		Cameras(false);
		CreateMenu("createGameMenu", false, -200, "mapButton", "typeButton", "playersButton", "createGameButton");
		CreateMenu("botMatchMenu", true, -100, "botMapButton", "botTypeButton", "botPlayersButton", "createBotGameButton");
		UIPanelManager manager = Add<UIPanelManager>("menuManager", null);
		UIPanel mainPanel = Add<UIPanel>("mainPanel", manager.transform);
		Label("mainTitle", mainPanel.transform, "MAIN MENU");
		manager.CurrentPanel = Loadout(manager.transform, manager, mainPanel).GetComponent<UIPanel>();
		Windows();
	}

	/// <summary>
	/// The loading scene has no cameras or windows, only the screen component and a root-level
	/// label.
	/// </summary>
	static void Loading()
	{
		Add<LoadingScreen>("loadingScreen", null);
		Label("loadingText", null, "LOADING...");
	}

	/// <summary>
	/// Reads inGameMenusPrefab, so it depends on the Register callback. The capture indicator
	/// starts hidden, the move stick sits on the left, and the aim stick and grenade container sit
	/// on the right.
	/// </summary>
	static HUDController Hud(bool localGame, Camera hudCamera)
	{
		HUDController hud = Add<HUDController>("hud", null);
		Transform t = hud.transform;
		hud.localGame = localGame;
		hud.hudCamera = hudCamera;
		hud.inGameMenusPrefab = inGameMenusPrefab.GetComponent<InGameMenuController>();
		hud.inGameMenuContainer = Make("menuContainer", t).transform;
		hud.GameHUDContainer = Make("gameHUD", t);
		Transform g = hud.GameHUDContainer.transform;
		hud.lagIndicator = Label("lagIndicator", g, "LAG").gameObject;
		hud.lifeBar = Add<UIProgressBar>("lifeBar", g);
		hud.pauseButton = Button("pauseButton", g);
		hud.weaponSelector = Add<HUDWeaponSwitcher>("weaponSwitcher", g);
		hud.weaponSelector.buttonContainer = hud.weaponSelector.transform;
		hud.weaponSelector.currentAmmoText = Label("currentAmmo", g, "");
		hud.weaponSelector.totalAmmoText = Label("totalAmmo", g, "");
		hud.reloadButton = Button("reloadButton", g);
		hud.chatButton = Button("chatButton", g);
		hud.radar = Add<HUDRadar>("radar", g);
		hud.grenadeButtonContainer = Make("grenadeContainer", g).transform;
		hud.grenadeButtonContainer.localPosition = new Vector3(380, -220, 0);
		hud.moveStick = Joystick("moveStick", "MOVE", g);
		hud.moveStick.transform.localPosition = new Vector3(-300, -200, 0);
		hud.aimStick = Joystick("aimStick", "AIM", g);
		hud.aimStick.transform.localPosition = new Vector3(200, -200, 0);
		hud.captureIndicator = Add<HUDCaptureIndicator>("captureIndicator", g);
		hud.captureIndicator.bar = Add<UIProgressBar>("captureBar", hud.captureIndicator.transform);
		hud.captureIndicator.gameObject.SetActiveRecursively(false);
		hud.scoreDisplay = Add<HUDScoreDisplay>("scoreDisplay", g);
		hud.scoreDisplay.text = Label("scoreText", hud.scoreDisplay.transform, "");
		hud.survivalScore = Add<HUDSurvivalScoreCounter>("survivalScore", g);
		hud.survivalScore.text = Label("survivalScoreText", hud.survivalScore.transform, "");
		hud.pickUpButton = Add<PickUpButton>("pickUp", g);
		hud.pickUpButton.button = Button("pickUpButton", hud.pickUpButton.transform);
		hud.eventNotification = Add<HUDEventNotification>("eventNotification", t);
		hud.eventNotification.nameText = Label("eventName", hud.eventNotification.transform, "");
		hud.eventNotification.numberText = Label("eventNumber", hud.eventNotification.transform, "");
		return hud;
	}

	/// <summary>
	/// Builds four points on a 2-by-2 grid, 10 units apart and centred on (offset, offset) in x and
	/// z. Integer division gives the rows. With offset 20: (15,15), (25,15), (15,25), (25,25).
	/// </summary>
	static void SpawnPoints<T>(string name, float offset) where T : SpawnManager, new()
	{
		T manager = Add<T>(name, null);
		List<SpawnPoint> points = new List<SpawnPoint>();
		for (int i = 0; i < 4; i++)
		{
			SpawnPoint point = Add<SpawnPoint>("spawnPoint" + i, manager.transform);
			point.transform.localPosition = new Vector3(10 * (i % 2) - 5 + offset, 0, 10 * (i / 2) - 5 + offset);
			points.Add(point);
		}
		manager.spawnPoints = points.ToArray();
	}

	/// <summary>
	/// The network controller gets every character and bot prefab, and its game type follows the
	/// zombie flag.
	/// </summary>
	static void MapScene(bool zombies)
	{
		Camera hudCamera = Cameras(true);
		NetworkController network = Add<NetworkController>("networkController", null);
		network.gameObject.AddComponent<NetworkView>();
		network.playerPrefab = playerPrefab;
		network.receiverPrefab = receiverPrefab;
		network.botControllerPrefab = botPrefab;
		network.zombiePrefab = zombiePrefab;
		network.zombieBotControllerPrefab = zombieBotPrefab;
		network.networkGameType = zombies ? NetworkGameType.ZOMBIE : NetworkGameType.NORMAL;
		Add<GameController>("gameController", null).gameObject.AddComponent<NetworkView>();


		SpawnPoints<SpawnManager>("spawnManager", 0);
		// The zombies come from the far corner.
		if (zombies) SpawnPoints<ZombieSpawnManager>("zombieSpawnManager", 20);
		Windows();
		Add<GameNotificationDisplay>("notifications", null).text = Label("notificationText", null, "");

		// The HUD comes first: its Start makes the menus that the client's Start shows.
		HUDController hud = Hud(false, hudCamera);
		NetworkClientController client = Add<NetworkClientController>("networkClient", null);
		client.cameraController = Camera.main.gameObject.AddComponent<CameraController>();
		client.flashOverlay = Label("flashOverlay", client.transform, "FLASH").gameObject;
		// The zombies come after the players are listed, which the client's Start does.
		if (zombies) Add<TestZombieGame>("zombieGame", null);
		HUDPauseMenu pause = Add<HUDPauseMenu>("hostPauseMenu", null);
		pause.panel = pause.gameObject.AddComponent<UIBistateInteractivePanel>();
		pause.resumeButton = Button("hostResumeButton", pause.transform);
		pause.quitButton = Button("hostQuitButton", pause.transform);
		pause.cameraModeButton = Toggle("cameraButton", pause.transform);
		// The four captions for the camera-mode toggle, in the order the toggle holds them.
		pause.cameraModeButton.displayNames = new string[] { "ANGLED LOOK", "ANGLED", "TOP DOWN LOOK", "TOP DOWN" };
		pause.addBotButton = Button("addBotButton", pause.transform);
		// The HUD button calls the pause menu by method name as a string, so renaming OpenMenu
		// would not be caught when compiling.
		UIButton open = Button("hostMenuButton", hud.GameHUDContainer.transform);
		open.scriptWithMethodToInvoke = pause;
		open.methodToInvoke = "OpenMenu";

		HUDGrenadeButton drag = Add<HUDGrenadeButton>("grenadeDragButton", hud.GameHUDContainer.transform);
		drag.gameObject.AddComponent<UIButton>();
		// A dragged grenade throw is handled by the HUD's GrenadeThrowHandler.
		drag.throwDelegate = hud.GrenadeThrowHandler;
		// A flat 200-by-200 ground collider.
		Add<Collider>("ground", null).size = new Vector3(200, 1, 200);

		// The drop's gun is the pool prefab named AK47, looked up in the pool filled in Register.
		// Its trigger collider lets characters reach it without being blocked.
		GunDrop gunDrop = Add<GunDrop>("gunDrop", null);
		gunDrop.transform.localPosition = new Vector3(20, 0, 20);
		gunDrop.gun = ObjectPool.instance.GetObjectPrefab("AK47").GetComponent<Gun>();
		gunDrop.gameObject.AddComponent<NetworkView>();
		gunDrop.gameObject.AddComponent<Collider>().isTrigger = true;
	}

	/// <summary>
	/// The single-player scene has no network controller. The game manager spawns zombies,
	/// LocalController spawns the player, and the HUD is told the game is local.
	/// </summary>
	static void Survival()
	{
		Camera hudCamera = Cameras(true);
		SinglePlayerGameManager game = Add<SinglePlayerGameManager>("gameManager", null);
		game.enemyPrefab = zombiePrefab;
		game.enemyControllerPrefab = zombieBotPrefab;
		Add<LocalController>("localController", null).playerPrefab = playerPrefab;
		SpawnPoints<SpawnManager>("spawnManager", 0);
		SpawnPoints<ZombieSpawnManager>("zombieSpawnManager", 20);
		Windows();
		Hud(true, hudCamera);
	}
}
