/*
 * Subscribes onTouchHandler to touch-down and tap events at startup, then logs each received touch
 * event by type along with its finger id.
 */
using UnityEngine;

public class TestTouchInputScript : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		// Only the DOWN registration passes this gameObject as a third argument.
		UserInputManager.AddListener(TouchInput.DOWN, onTouchHandler, gameObject);
		UserInputManager.AddListener(TouchInput.TAP, onTouchHandler);
    }
	
	public void onTouchHandler(IUserInputData data)
    {
		// Expects TouchData: for any other IUserInputData the cast yields null and reading type
		// fails.
		TouchData touchData = data as TouchData;
		// UP, MOVE and HOLD cases get logged when the handler receives them, though Start
		// subscribes it only to DOWN and TAP.
		switch (touchData.type)
        {
			case TouchInput.DOWN:
				Debug.Log("WE HAVE TOUCH DOWN: " + touchData.fingerId);
				break;
			case TouchInput.UP:
				Debug.Log("WE HAVE TOUCH UP: " + touchData.fingerId);
				break;
			case TouchInput.TAP:
				Debug.Log("WE HAVE TOUCH TAP: " + touchData.fingerId);
				break;
			case TouchInput.MOVE:
				Debug.Log("WE HAVE TOUCH MOVE: " + touchData.fingerId);
				break;
			case TouchInput.HOLD:
				Debug.Log("WE HAVE TOUCH HOLD: " + touchData.fingerId);
				break;
		}
	}
}
