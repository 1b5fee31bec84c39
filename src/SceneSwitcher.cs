using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the game and menu scenes for the platform. The game scene loads next to the menu on
/// phones and the web (GameManager unloads the menu); the menu replaces the game scene.
/// </summary>
public class SceneSwitcher
{
	public static IEnumerator LoadGameSceneAsyncStatic(bool activate)
	{
		bool web = Application.platform == RuntimePlatform.WebGLPlayer;
		SceneEnum scene = web ? SceneEnum.GameSceneHTML5 : SceneEnum.GameScene;
		LoadSceneMode mode = (Application.isMobilePlatform || web) ? LoadSceneMode.Additive : LoadSceneMode.Single;

		SceneModel.gameScene = SceneManager.LoadSceneAsync(scene.ToString(), mode);
		SceneModel.asyncLoadedScene = SceneModel.gameScene;

		yield return WaitForLoad(SceneModel.gameScene, activate);
	}

	public static IEnumerator LoadMenuSceneAsyncStatic(bool activate)
	{
		SceneEnum scene = Application.platform == RuntimePlatform.WebGLPlayer ? SceneEnum.MenuSceneHTML5 : SceneEnum.MenuScene;

		SceneModel.menuScene = SceneManager.LoadSceneAsync(scene.ToString(), LoadSceneMode.Single);
		SceneModel.asyncLoadedScene = SceneModel.menuScene;

		yield return WaitForLoad(SceneModel.menuScene, activate);
	}

	protected static IEnumerator WaitForLoad(AsyncOperation operation, bool activate)
	{
		operation.allowSceneActivation = activate;

		while (operation.progress < 0.9f && !operation.isDone)
		{
			yield return null;
		}
	}
}
