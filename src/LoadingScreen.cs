/*
 * Switches scenes through a loading scene: LoadLevel stores the target name statically, and this
 * component's Start frees memory then loads it.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour
{
	public static string nextLevelName;

	private IEnumerator Start ()
	{
		yield return Resources.UnloadUnusedAssets ();
		System.GC.Collect (0, System.GCCollectionMode.Forced);
		// With a null or empty name, no load happens.
		if(nextLevelName != null && nextLevelName != string.Empty)
		{
			UnityEngine.Application.LoadLevel(nextLevelName);
		}
	}

	public static void LoadLevel(string levelName)
	{
		OpenClikPlugin.Hide();
		LoadingScreen.nextLevelName = levelName;
		UnityEngine.Application.LoadLevel(Globals.LOADING_SCREEN_SCENE_NAME);
	}
}
