/*
 * Game states plus a listener record pairing an id with a callback that receives a state.
 */
using UnityEngine;

public struct GameStateListener {
	public int id;
	public GameStateMethod method;
}

public enum GameState {
	SHOW_GAME_UI				= 0,
	SHOW_GAME_MODE_DETAILS		= 1,
	LOAD_GAME_DATA				= 2,
	PLAYING						= 3,
	SLIDING						= 4,
	ANIMATING					= 5,
	PAUSE						= 6,
	PRE_GAME_OVER				= 7,
	GAME_OVER					= 8
}

public delegate void GameStateMethod(GameState state);
