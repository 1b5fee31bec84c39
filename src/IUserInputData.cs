/*
 * Input data passed to registered listeners: event type, 2D and 3D targets, time, and helpers
 * giving current and previous positions and direction.
 */
using UnityEngine;

public struct UserInputListener {
	public int id;
	public bool enabled;
	public InputMethod method;
	public GameObject target;
}

public interface IUserInputData {
	string type {get;set;}
	GameObject target2D {get;set;}
	GameObject target3D {get;set;}
	float time {get;set;}

	Vector2 GetDirection();
	Vector2 GetWorldDirection();
	Vector2 GetWorldPosition();
	Vector2 GetPreLastWorldPosition();
	Vector2 GetLastPosition();
	Vector2 GetPreLastPosition();
}

public delegate void InputMethod(IUserInputData inputData);
