/*
 * Lists five scenes, numbered from zero, including HTML5 variants of the menu and game scenes.
 */
using UnityEngine;

public enum SceneEnum {
	SplashScene		= 0,
	MenuScene 		= 1,
	MenuSceneHTML5 	= 2,
	GameScene		= 3,
	GameSceneHTML5 	= 4
}
