using UnityEngine;

public class SinglePlayerGameManager : MonoBehaviour
{
	public static SinglePlayerGameManager instance;

	void Awake ()
	{
		instance = this;
	}

	public void QuitGame ()
	{
		Time.timeScale = 1;
		Application.LoadLevel(Globals.MAIN_MENU_SCENE_NAME);
	}
}
