/*
 * Holds the current game state and calls every registered listener on each change, in the order
 * they registered, even when the new state equals the old one. AddListener returns an increasing
 * id that RemoveListener needs later.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameStateManager
{
	public static GameState currentState;

	protected static List<GameStateListener> listeners = new List<GameStateListener>();
	protected static int lastListenerId;

	public static int AddListener(GameStateMethod method)
	{
		GameStateListener listener = new GameStateListener();
		listener.id = ++lastListenerId;
		listener.method = method;
		listeners.Add(listener);
		return listener.id;
	}

	public static void RemoveListener(int id)
	{
		listeners.RemoveAll(listener => listener.id == id);
	}

	public static void ChangeState(GameState value)
	{
		currentState = value;

		// Iterates a copy, so a listener that adds or removes listeners only affects later
		// changes.
		foreach (GameStateListener listener in listeners.ToArray())
		{
			listener.method(value);
		}
	}
}
