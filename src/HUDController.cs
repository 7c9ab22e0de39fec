/*
 * Runs the in-game touch HUD through one scene-wide instance. It wires the button callbacks and
 * switches between the survival layout and the online layout. Each call to SetNewTargetCharacter
 * rebuilds the weapon selector, grenade stick and life bar for the new character. Stick and button
 * input goes straight to the target character when localGame is set, and to
 * NetworkClientController otherwise. The HUD and the menu instance built in Start hide each other,
 * mostly by moving their containers to (-1000,-1000,-1000). While the grenade stick is held,
 * grenadeDown makes Update steer the grenade arrow every frame.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class HUDController : MonoBehaviour {
	
	/// <summary>
	/// Awake sets this and OnDestroy clears it. If two controllers exist, the later Awake
	/// overwrites it, and destroying either one clears it.
	/// </summary>
	public static HUDController instance;
	
	/// <summary>
	/// Picks the route for every action: true acts on targetCharacter and LocalController, false
	/// goes through the network client. Start also uses it to choose the survival or online layout.
	/// </summary>
	public bool localGame;
	public NetworkClientController networkClient;
	
	public Camera hudCamera;
	
	public GameObject GameHUDContainer;
	
	public GameObject lagIndicator;
	public UIProgressBar lifeBar;
	public UIButton pauseButton;
	public HUDWeaponSwitcher weaponSelector;
	public UIButton reloadButton;
	public UIButton chatButton;
	
	public HUDRadar radar;
	
	public Transform grenadeButtonContainer;
	public Joystick3D grenadeButton;
	public Joystick3D moveStick;
	public Joystick3D aimStick;
	
	public InGameMenuController inGameMenusPrefab;
	public InGameMenuController inGameMenus;
	public Transform inGameMenuContainer;
	
	public HUDEventNotification eventNotification;
	
	public HUDCaptureIndicator captureIndicator;
	
	public HUDScoreDisplay scoreDisplay;
	public HUDSurvivalScoreCounter survivalScore;
	
	public PickUpButton pickUpButton;
	
	/// <summary>
	/// The character whose life, weapons and grenade the HUD shows. SetNewTargetCharacter replaces
	/// it.
	/// </summary>
	public CharacterBase targetCharacter;
	
	/// <summary>
	/// True between the grenade press and its release. Update polls it so the arrow is aimed every
	/// frame.
	/// </summary>
	protected bool grenadeDown = false;
	/// <summary>
	/// The gun drop currently offered through the pick-up button, or null when none is offered.
	/// </summary>
	protected GunDrop overDrop = null;
	
	/// <summary>
	/// Guards StartChat so a second tap while the keyboard is open opens no second keyboard.
	/// </summary>
	protected bool chatting = false;
	
	void Awake(){
		instance = this;
	}
	
	// Use this for initialization
	void Start () {
		
		// Online games cache the client for weapon-switch and reload input and show scores and
		// chat. Local games get the survival layout.
		if(!localGame){
			networkClient	= NetworkClientController.instance;
			SetOnlineMode();
		}
		else{
			SetSurvivalMode();
		}
		
		// The menus are instantiated once here and parked off-screen; ShowInGameMenus moves them
		// to the origin.
		inGameMenus = ((GameObject)GameObject.Instantiate(inGameMenusPrefab.gameObject)).GetComponent<InGameMenuController>();
		inGameMenus.transform.parent = inGameMenuContainer;
		inGameMenus.transform.localPosition = new Vector3(-1000, -1000, -1000);
		inGameMenus.transform.localEulerAngles = Vector3.zero;
		inGameMenus.transform.localScale = Vector3.one;
		
		weaponSelector.switchWeaponDelegate 	= WeaponIndexChangedHandler;
		
		// These buttons are given their handler as a string, so each string must match a method
		// name below.
		pauseButton.scriptWithMethodToInvoke 	= this;
		pauseButton.methodToInvoke 				= "PauseButtonHandler";
		
		reloadButton.scriptWithMethodToInvoke 	= this;
		reloadButton.methodToInvoke 			= "ReloadButtonHandler";
		
		pickUpButton.gameObject.SetActiveRecursively(false);
		pickUpButton.button.scriptWithMethodToInvoke	= this;
		pickUpButton.button.methodToInvoke				= "PickUpHandler";
		
		lagIndicator.SetActiveRecursively(false);
		
		// The HUD stays hidden until SetNewTargetCharacter calls ShowHUD.
		HideHUD();
	}
	
	// Update is called once per frame
	void Update () {
		if(grenadeDown){
			GrenadeUpdateHandler();
		}
	}
	
	void OnDestroy(){
		instance = null;
	}
	
	public void SetSurvivalMode(){
		scoreDisplay.gameObject.SetActiveRecursively(false);
		survivalScore.gameObject.SetActiveRecursively(true);
		chatButton.gameObject.SetActiveRecursively(false);
	}
	
	public void SetOnlineMode(){
		scoreDisplay.gameObject.SetActiveRecursively(true);
		survivalScore.gameObject.SetActiveRecursively(false);
		chatButton.gameObject.SetActiveRecursively(true);
		chatButton.scriptWithMethodToInvoke 	= this;
		chatButton.methodToInvoke 				= "StartChatHandler";
	}
	
	public void ShowHUD(){
		GameHUDContainer.transform.localPosition = Vector3.zero;
	}
	
	public void HideHUD(){
		GameHUDContainer.transform.localPosition = new Vector3(-1000, -1000, -1000);
	}
	
	public void ShowLagIndicator(){
		lagIndicator.SetActiveRecursively(true);
	}
	
	public void HideLagIndicator(){
		lagIndicator.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Turns off the live HUD pieces and hands the results to the menus. Bot matches get a
	/// placement line computed here; other matches pass the raw results on.
	/// </summary>
	public void ShowEndGame(MPGameResults gameResults){
		GameHUDContainer.SetActiveRecursively(false);
		scoreDisplay.gameObject.SetActiveRecursively(false);
		eventNotification.gameObject.SetActiveRecursively(false);
		radar.enabled = false;
		radar.gameObject.SetActiveRecursively(false);
		
		ShowInGameMenus();
		
		if(MultiplayerGameManager.instance.botMatch){
			List<MPPlayerData> players = new List<MPPlayerData>();
			foreach(MPPlayerData p in gameResults.players){
				players.Add(p);
			}
			// The negated comparison sorts by score descending, so index 0 is the top scorer. For
			// example, scores 5, 12, 8 become 12, 8, 5.
			players.Sort(delegate(MPPlayerData d1, MPPlayerData d2) {
				return -d1.score.CompareTo(d2.score);
			});
			
			// Finds the local player by uid in the sorted list; the player's index gives the
			// placement.
			MPPlayerData myData = null;
			foreach(MPPlayerData p in players){
				if(p.uid == NetworkClientController.uid){
					myData = p;
					break;
				}
			}
			
			bool win = false;
			// In free-for-all only first place wins. In team games the player's team must be
			// strictly ahead, so a draw counts as a loss.
			if(gameResults.gameType == GameType.FFA){
				win = (players.IndexOf(myData) == 0);
			}
			else{
				win = (myData.team == Team.GOOD && gameResults.goodTeamScore > gameResults.badTeamScore)
						|| (myData.team == Team.BAD && gameResults.badTeamScore > gameResults.goodTeamScore);
			}
			
			// Placement is 1-based, so index 2 becomes "3RD - n KILLS".
			inGameMenus.ShowEndGameBotMatch(
					GameDataManager.playerAlias,
					NumberSuffix(players.IndexOf(myData) + 1) + " - " + myData.kills.ToString() + " KILLS",
					win);
		}
		else{
			inGameMenus.ShowEndGame(gameResults);
		}
	}
	
	/// <summary>
	/// Builds ordinal text. 10 to 19 take TH; otherwise a last digit of 1, 2 or 3 takes ST, ND or
	/// RD, and anything else takes TH. For example, 22 gives 22ND, 13 gives 13TH, 0 gives 0TH, and
	/// 111 gives 111ST because only 10 to 19 are special-cased.
	/// </summary>
	public string NumberSuffix(int n){
		string suffix = "TH";
		
		if(n >= 10 && n < 20){
			suffix = "TH";
		}
		else{
			string[] endsWithOneTwoThree = {"ST", "ND", "RD"};
			if((n % 10) - 1 >= 0 && (n % 10) - 1 < endsWithOneTwoThree.Length){
				suffix = endsWithOneTwoThree[(n % 10) - 1];
			}
			else{
				suffix = "TH";
			}
		}
		
		return n + suffix;
	}
	
	public void ShowEndGameSurvival(int score, int highScore){
		GameHUDContainer.SetActiveRecursively(false);
		scoreDisplay.gameObject.SetActiveRecursively(false);
		eventNotification.gameObject.SetActiveRecursively(false);
		radar.enabled = false;
		radar.gameObject.SetActiveRecursively(false);
		
		ShowInGameMenus();
		
		inGameMenus.ShowEndGameSurvival(score.ToString(), highScore.ToString());
	}
	
	/// <summary>
	/// Rebuilds the HUD for a new character. The old grenade button is removed before the new one
	/// is added, the bar is filled with life divided by originalLife, and any pick-up prompt is
	/// cleared.
	/// </summary>
	public void SetNewTargetCharacter(CharacterBase character){
		targetCharacter = character;
		
		ShowHUD();
		
		UpdateWeaponSelector();
		
		RemoveGrenadeButton();
		AddGrenadeButton(character);
		
		UpdateLife(character.life / character.originalLife);
		
		HidePickUpButton(null);
	}
	
	public void UpdateWeaponSelector(){
		// One button is instantiated per gun in gunManager.guns order. The selector indices
		// therefore match the gun indices that come back through WeaponIndexChangedHandler.
		UIButton[] buttons = new UIButton[targetCharacter.gunManager.guns.Length];
		for(int i = 0; i < targetCharacter.gunManager.guns.Length; i ++){
			Gun gun = targetCharacter.gunManager.guns[i];
			
			GameObject buttonObject = (GameObject)GameObject.Instantiate(gun.HUDRepresentationPrefab);
			UIButton button = buttonObject.GetComponent<UIButton>();
			
			buttons[i] = button;
		}
		weaponSelector.SetNewButtons(buttons);
		
		weaponSelector.SetIndex(targetCharacter.gunManager.currentGun, false);
		
		// Ammo is shown only when the shooter holds a gun.
		if(targetCharacter.shooter.gun){
			UpdateAmmo(
					targetCharacter.shooter.gun.currentAmmo,
                    targetCharacter.shooter.gun.totalAmmo);
		}
	}
	
	/// <summary>
	/// A character without a grenade gets no button. Otherwise the grenade's own HUD prefab becomes
	/// the stick, hooked to the press and release handlers.
	/// </summary>
	public void AddGrenadeButton(CharacterBase character){
		if(character.gunManager.grenade != null){
			GameObject buttonObject = (GameObject)GameObject.Instantiate(character.gunManager.grenade.hudPrefab.gameObject);
			grenadeButton = buttonObject.GetComponent<Joystick3D>();
			
			grenadeButton.transform.parent = grenadeButtonContainer;
			grenadeButton.transform.localPosition = Vector3.zero;
			grenadeButton.transform.localScale = Vector3.one;
			
			grenadeButton.joystickPressEvent += GrenadePressHandler;
			grenadeButton.joystickReleaseEvent += GrenadeReleaseHandler;
		}
	}
	
	public void RemoveGrenadeButton(){
		if(grenadeButton == null){
			return;
		}
		
		// Unsubscribes first so the handlers do not stay attached to the joystick being destroyed.
		grenadeButton.joystickPressEvent -= GrenadePressHandler;
		grenadeButton.joystickReleaseEvent -= GrenadeReleaseHandler;
		
		Destroy(grenadeButton.gameObject);
	}
	
	/// <summary>
	/// The sticks' command: move and aim along them, firing while the aim stick is held past its
	/// dead zone.
	/// </summary>
	public ClientInputCommand ReadInput(int commandID){
		ClientInputCommand command = new ClientInputCommand();
		command.commandID = commandID;
		// Stick x and y map to world x and z, keeping movement and aim on the ground plane.
		command.moveDirection = new Vector3(moveStick.position.x, 0, moveStick.position.y);
		command.aimDirection = new Vector3(aimStick.position.x, 0, aimStick.position.y);
		command.firing = command.aimDirection != Vector3.zero;
		command.time = Time.time;
		return command;
	}
	
	public void UpdateAmmo(int currentAmmo, int totalAmmo){
		weaponSelector.SetCurrentAmmo(currentAmmo);
		weaponSelector.SetTotalAmmo(totalAmmo);
	}
	
	public void UpdateLife(float lifePercent){
		// Clamped to 0..1, so 1.3 becomes 1 and -0.2 becomes 0.
		lifePercent = Mathf.Clamp01(lifePercent);
		lifeBar.Value = lifePercent;
	}
	
	/// <summary>
	/// Called by the weapon selector. Local games switch at once; online games only send the
	/// request, and skip it when no client is cached.
	/// </summary>
	public void WeaponIndexChangedHandler(int newIndex){
		if(localGame){
			targetCharacter.gunManager.SwitchGun(newIndex);
		}
		else{
				if(networkClient != null){
					networkClient.SendInputSwitchWeapon(newIndex);
				}
		}
	}
	
	/// <summary>
	/// Reloads at once in local games; online games only send the reload input.
	/// </summary>
	public void ReloadButtonHandler(){
		if(localGame){
			targetCharacter.shooter.Reload();
		}
		else{
				networkClient.SendInputReload();
		}
	}
	
	
	/// <summary>
	/// Without a target character the press is ignored, so Update does no aiming.
	/// </summary>
	public void GrenadePressHandler(Joystick3D joystick){
		if(targetCharacter != null){
			targetCharacter.aimer.EnableGrenadeArrow();
			grenadeDown = true;
		}
		else{
			grenadeDown = false;
		}
	}
	
	public void GrenadeUpdateHandler(){
		// The stick offset gives the arrow both a direction (normalized) and a strength
		// (magnitude). A centred stick gives zero for both.
		Vector3 dir = new Vector3(grenadeButton.position.x, 0, grenadeButton.position.y);
		if(targetCharacter != null){
			targetCharacter.aimer.SetGrenadeArrowDirection(dir.normalized, dir.magnitude);
		}
		else{
			grenadeDown = false;
		}
	}
	
	public void GrenadeReleaseHandler(Joystick3D joystick){
		
		grenadeDown = false;
		
		// The throw direction is the normalized stick offset at the moment of release.
		Vector3 dir = new Vector3(grenadeButton.position.x, 0, grenadeButton.position.y).normalized;
		
		// Both paths remove the button after the throw and do not add it back here.
		if(localGame){
			targetCharacter.aimer.DisableGrenadeArrow();
			targetCharacter.shooter.ThrowGrenade(dir);
			RemoveGrenadeButton();
		}
		else{
			if(NetworkClientController.instance.character != null){
				NetworkClientController.instance.character.aimer.DisableGrenadeArrow();
				NetworkClientController.instance.SendInputThrowGrenade(dir);
				RemoveGrenadeButton();
			}
		}
	}
	
	/// <summary>
	/// Takes the screen position and tap flag that HUDGrenadeButton passes. A tap throws along the
	/// current aim. A drag raycasts the release point into the world and aims from the character
	/// toward the hit point. On a miss, it uses the screen offset from the character's screen
	/// position, with screen x and y mapped to world x and z.
	/// </summary>
	public void GrenadeThrowHandler(Vector3 screenPos, bool tapped){
		if(NetworkClientController.instance.character != null){
			Vector3 direction;
			
			if(tapped){
 				direction = NetworkClientController.instance.character.aimer.currentAimDireciton.normalized;
			}
			else{
				Ray ray = Camera.main.ScreenPointToRay(screenPos);			
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit)){
					Vector3 endPosition = hit.point;
					Vector3 startPosition = NetworkClientController.instance.character.transform.position;
					direction = endPosition - startPosition;
					direction.Normalize();
					direction.y = 0;
				}
				else{
					Vector3 p = NetworkClientController.instance.cameraController.GetComponent<Camera>().WorldToScreenPoint(NetworkClientController.instance.character.transform.position);
					direction = screenPos - p;
					direction.z = 0;
					direction.Normalize();
					direction = new Vector3(direction.x, 0, direction.y);
				}
			}
			
			NetworkClientController.instance.SendInputThrowGrenade(direction);
			RemoveGrenadeButton();
			// The button is recreated after half a second through Invoke by method name.
			Invoke("AddNewGrenadebutton", 0.5f);
		}
	}
	
	public void AddNewGrenadebutton(){
		// Replaces the button a character spawned meanwhile got, so none is orphaned; no character, no button.
		if(NetworkClientController.instance.character != null){
			RemoveGrenadeButton();
			AddGrenadeButton(NetworkClientController.instance.character);
		}
	}
	
	/// <summary>
	/// Menus and HUD hide each other: showing one hides the other.
	/// </summary>
	public void ShowInGameMenus(){
		inGameMenus.transform.localPosition = Vector3.zero;
		inGameMenus.gameObject.SetActiveRecursively(true);
		HideHUD();
	}
	
	public void HideInGameMenus(){
		inGameMenus.transform.localPosition = new Vector3(-1000, -1000, -1000);
		inGameMenus.gameObject.SetActiveRecursively(false);
		ShowHUD();
	}
	
	public void PauseButtonHandler(){
		ShowInGameMenus();
		inGameMenus.ShowPauseMenu();
		// The delegates are reassigned on every pause so the shared menu instance calls back into
		// this HUD.
		inGameMenus.resumeGameDelegate = HidePauseMenu;
		inGameMenus.leaveGameDelegate = LeaveGameHandler;
		
		// Only local games pause; online play keeps running under the menu.
		if(localGame){
			LocalController.instance.PauseGame();
		}
	}
	
	public void HidePauseMenu(){
		HideInGameMenus();
		
		if(localGame){
			LocalController.instance.UnpauseGame();
		}
	}
	
	public void LeaveGameHandler(){
		if(localGame){
			SinglePlayerGameManager.instance.QuitGame(); 
		}
		else{
			MultiplayerGameManager.instance.QuitGame(); 
		}
	}
	
	public void ShowLoadoutMenu(){
		ShowInGameMenus();
		// Confirming the loadout closes the menus, then spawns the player locally or requests a
		// spawn through NetworkClientController.
		inGameMenus.ShowLoadoutMenuOnly(LoadoutMenuConfirmHandler);
	}
	
	public void LoadoutMenuConfirmHandler(){
		HideInGameMenus();
		
		if(localGame){
			LocalController.instance.SpawnPlayer();
		}
		else{
			NetworkClientController.instance.RequestSpawn();
		}
	}
	
	public void ShowSpawnMenu(){
		inGameMenus.requestSpawnDelegate = RequestSpawnHandler;
		ShowInGameMenus();
		inGameMenus.ShowSpawnMenu();
	}
	
	/// <summary>
	/// The first spawn goes straight to the loadout screen, and confirming it requests a network
	/// spawn.
	/// </summary>
	public void ShowFirstSpawnMenu(){
		ShowInGameMenus();
		inGameMenus.ShowLoadoutMenuOnly(RequestSpawnHandler);
	}
	
	public void RequestSpawnHandler(){
		HideInGameMenus();
		NetworkClientController.instance.RequestSpawn();
	}
	
	public void ShowEventNotification(string eventName, int eventNumber){
		eventNotification.ShowNotification(eventName, eventNumber);
	}
	
	public void ShowCaptureIndicator(){
		captureIndicator.Show();
	}
	
	public void UpdateCaptureIndicator(float percent){
		captureIndicator.SetPercent(percent);
	}
	
	public void HideCaptureIndicator(){
		captureIndicator.Hide();
	}
	
	/// <summary>
	/// Remembers the drop and instantiates a new gun icon for the button on every call.
	/// </summary>
	public void ShowPickUpButton(GunDrop gunDrop){
		overDrop = gunDrop;
		
		pickUpButton.gameObject.SetActiveRecursively(true);
		GameObject buttonObject = (GameObject)GameObject.Instantiate(gunDrop.gun.HUDRepresentationPrefab);

		pickUpButton.SetGun(buttonObject);
	}
	
	/// <summary>
	/// Hides the button only for the drop currently shown, so leaving an older drop keeps a newer
	/// prompt visible. Passing null hides it regardless.
	/// </summary>
	public void HidePickUpButton(GunDrop gunDrop){
		if(overDrop == gunDrop || gunDrop == null){
			overDrop = null;
			pickUpButton.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void PickUpHandler(){
		// Sends a request with the local uid; the button is not hidden here.
		if(overDrop != null){
			overDrop.SendPickUpRequest(NetworkClientController.uid);
		}
	}
	
	public void ReceiveShortScores(string shortScores){
		scoreDisplay.ReceiveUpdatedScores(shortScores);
	}
	
	public void StartChatHandler(){
		StartCoroutine(StartChat());
	}
	
	/// <summary>
	/// Opens the on-screen keyboard and polls every frame until it closes. The text is then sent as
	/// team chat in team games and as general chat otherwise.
	/// </summary>
	public IEnumerator StartChat(){
		if(!chatting){
			chatting = true;
			
			iPhoneKeyboard keyboard = iPhoneKeyboard.Open("");
			while(keyboard.active){
				yield return null;
			}
			
			chatting = false;
			
			// A cancelled or empty message is not sent.
			if(keyboard.wasCanceled || keyboard.text == ""){
				yield break;
			}
			
			if(GameController.instance.teamGame){
				NetworkController.instance.SendNetworkChatTeam(
					NetworkClientController.instance.playerName, keyboard.text,
					NetworkClientController.instance.team.ToString());
			}
			else{
				NetworkController.instance.SendNetworkChat(NetworkClientController.instance.playerName, keyboard.text);
			}
		}
		else{
			yield return null;
		}
	}
}
