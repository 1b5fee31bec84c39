/*
 * Writes a debug log line for each left-button mouse event passed to onMouseHandler, picking the
 * message by event type and adding the event's time; Start registers no listener here.
 */
using UnityEngine;

public class TestMouseInputScript : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		
	}
	
	public void onMouseHandler(IUserInputData data)
    {
		// Expects MouseData: for any other IUserInputData the cast yields null and reading type
		// fails.
		MouseData mouseData = data as MouseData;
		// Event types other than these four left-button cases produce no log.
		switch (mouseData.type)
        {
			case MouseInput.BUTTON_DOWN_LEFT:
				Debug.Log("MOUSE DOWN: " + mouseData.time);
				break;
			case MouseInput.BUTTON_CLICK_LEFT:
				Debug.Log("MOUSE CLICK: " + mouseData.time);
				break;
			case MouseInput.BUTTON_UP_LEFT:
				Debug.Log("MOUSE UP: " + mouseData.time);
				break;
			case MouseInput.BUTTON_MOVE_LEFT:
				Debug.Log("MOUSE MOVE: " + mouseData.time);
				break;
		}
	}
}
