/*
 * Wires a pause panel's buttons. Resume hides the panel and quit leaves through
 * MultiplayerGameManager. The add-bot button is hidden on network clients and otherwise asks
 * NetworkController for a bot. The camera-mode toggle sets the client camera's mode.
 */
using UnityEngine;


public class HUDPauseMenu : MonoBehaviour {
	
	public UIBistateInteractivePanel panel;
	
	public UIButton resumeButton;
	public UIButton quitButton;
	
	public LabelToggleButton cameraModeButton;
	
	public UIButton addBotButton;
	
	// Use this for initialization
	void Start () {
		resumeButton.scriptWithMethodToInvoke	= this;
		resumeButton.methodToInvoke 			= "ResumeButtonHandler";
		
		quitButton.scriptWithMethodToInvoke		= this;
		quitButton.methodToInvoke 				= "QuitButtonHandler";
		
		cameraModeButton.changedDelegate 		= CameraModeChangeHandler;
		
		// Clients cannot add bots, so their button is deactivated; any other network role gets the
		// AddBotHandler callback.
		if(Network.isClient){
			addBotButton.gameObject.SetActiveRecursively(false);
		}
		else{
			addBotButton.scriptWithMethodToInvoke	= this;
			addBotButton.methodToInvoke				= "AddBotHandler";
		}
	}
	
	public void ResumeButtonHandler(){
		CloseMenu();
	}
	
	public void QuitButtonHandler(){
		MultiplayerGameManager.instance.QuitGame();
	}
	
	public void OpenMenu(){
		print("OPEN MENU");
		panel.Reveal();
	}
	
	public void CloseMenu(){
		panel.Hide();
	}
	
	public void AddBotHandler(){
		NetworkController.instance.AddBot();
	}
	
	/// <summary>
	/// Indices outside 0..3 leave the mode unchanged. With no client controller the change is
	/// ignored.
	/// </summary>
	public void CameraModeChangeHandler(int newIndex){
		
		if(NetworkClientController.instance == null){
			return;
		}
		
		switch(newIndex){
			case 0:
				NetworkClientController.instance.cameraController.mode = CameraMode.ANGLED_LOOK;
			break;
			case 1:
				NetworkClientController.instance.cameraController.mode = CameraMode.ANGLED;
			break;
			case 2:
				NetworkClientController.instance.cameraController.mode = CameraMode.TOP_DOWN_LOOK;
			break;
			case 3:
				NetworkClientController.instance.cameraController.mode = CameraMode.TOP_DOWN;
			break;
		}
	}
}
