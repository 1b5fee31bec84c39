/*
 * Static slots shared across scenes for pending asynchronous scene loads.
 */
using UnityEngine;

public class SceneModel {
	public static AsyncOperation gameScene;
	public static AsyncOperation menuScene;
	public static AsyncOperation asyncLoadedScene;
}
