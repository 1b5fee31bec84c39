/*
 * Chooses touch or mouse input by platform on every frame. On phones TouchInputManager does the
 * work. Elsewhere UpdateMouse builds MouseData, and Dispatch hands it to the listeners registered
 * under its event-type string. The listener table and the id counter are static, so they are
 * shared by all instances and outlast any one of them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns touches (through TouchInputManager, on phones) or the mouse (elsewhere) into input
/// events, and hands each to the listeners of its type.
/// </summary>
public class UserInputManager : MonoBehaviour
{
	protected static Dictionary<string, List<UserInputListener>> listeners = new Dictionary<string, List<UserInputListener>>();
	protected static int lastListenerId;

	private MouseData mouseDownData;

	protected static bool UseTouch()
	{
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	void Awake()
	{
		if (UseTouch())
		{
			TouchInputManager.Initialize();
		}
		else
		{
			PopulateDictionary(MouseInput.MOUSE_INPUT_LIST);
		}
	}

	void Update()
	{
		if (UseTouch())
		{
			TouchInputManager.Update();
		}
		else
		{
			UpdateMouse();
		}
	}

	private void UpdateMouse()
	{
		Vector2 position = Input.mousePosition;

		if (Input.GetMouseButtonDown(0))
		{
			mouseDownData = CreateMouseData(MouseInput.BUTTON_DOWN_LEFT, position);
			Dispatch(mouseDownData);
		}
		else if (Input.GetMouseButton(0) && mouseDownData != null && position != mouseDownData.GetLastPosition())
		{
			mouseDownData.type = MouseInput.BUTTON_MOVE_LEFT;
			mouseDownData.AddNewPosition(position);
			Dispatch(mouseDownData);
		}
		else if (Input.GetMouseButtonUp(0) && mouseDownData != null)
		{
			MouseData upData = CreateMouseData(MouseInput.BUTTON_UP_LEFT, position);
			Dispatch(upData);

			// A click follows the up only when press and release hit the same 2D object; two null
			// targets, that is empty space, also count as a click.
			if (upData.target2D == mouseDownData.target2D)
			{
				upData.type = MouseInput.BUTTON_CLICK_LEFT;
				Dispatch(upData);
			}
			// Cleared so that a later release without a press is ignored.
			mouseDownData = null;
		}
	}

	private static MouseData CreateMouseData(string type, Vector2 position)
	{
		MouseData data = new MouseData();
		data.type = type;
		data.AddNewPosition(position);
		data.target2D = GetHit2DObject(position);
		data.target3D = GetHit3DObject(position);
		return data;
	}

	public static void PopulateDictionary(string[] types)
	{
		foreach (string type in types)
		{
			if (!listeners.ContainsKey(type))
			{
				listeners[type] = new List<UserInputListener>();
			}
		}
	}

	public static void AddListener(string type, InputMethod method, GameObject target = null)
	{
		PopulateDictionary(new string[] { type });

		UserInputListener listener = new UserInputListener();
		// The pre-increment makes ids start at 1.
		listener.id = ++lastListenerId;
		listener.enabled = true;
		listener.method = method;
		listener.target = target;
		listeners[type].Add(listener);
	}

	public static void RemoveListener(string type, InputMethod method)
	{
		if (listeners.ContainsKey(type))
		{
			// Removes every listener of this type that has the same method, whatever its target.
			listeners[type].RemoveAll(listener => listener.method == method);
		}
	}

	public static void Dispatch(IUserInputData data)
	{
		if (!listeners.ContainsKey(data.type))
		{
			return;
		}

		// Iterates over a copy so that a listener may add or remove listeners while the event is
		// being sent.
		foreach (UserInputListener listener in listeners[data.type].ToArray())
		{
			// The cast checks for a real null reference instead of using Unity's overloaded
			// equality. A listener with no target hears every event of its type; one with a target
			// hears only events over that 2D object.
			if (listener.enabled && ((object)listener.target == null || listener.target == data.target2D))
			{
				listener.method(data);
			}
		}
	}

	public static GameObject GetHit2DObject(Vector3 screenPosition)
	{
		// Converts the screen point through Camera.main and returns the 2D collider's object under
		// it, or null.
		Collider2D hit = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(screenPosition));
		return hit != null ? hit.gameObject : null;
	}

	public static GameObject GetHit3DObject(Vector3 screenPosition)
	{
		RaycastHit hit;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(screenPosition), out hit))
		{
			return hit.collider.gameObject;
		}
		return null;
	}
}
