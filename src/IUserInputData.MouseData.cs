/*
 * Records one mouse input event: its type, its targets, its frame time and its history of screen
 * positions, with conversions to world space through the main camera. AddNewPosition updates the
 * current raw position and appends to the history, which the last, previous and direction methods
 * then read back.
 */
using UnityEngine;
using System.Collections.Generic;


public class MouseData : IUserInputData
{
	private string _type;
	private Vector3 _rawPosition;
	private GameObject _target2D;
	private GameObject _target3D;
	private float _time;
	private List<Vector2> _positionsList = new List<Vector2>();


	public MouseData ()
	{
		time = Time.time;
	}


	// Getters and Setters
	public string type {
		get { return _type; }
		set { _type = value; }
	}
	
	public Vector3 rawPosition {
		get { return _rawPosition; }
		set { _rawPosition = value; }
	}

	public Vector3 worldPosition {
		get { return Camera.main.ScreenToWorldPoint(rawPosition); }
	}

	public Ray rayPosition {
		get { return Camera.main.ScreenPointToRay(rawPosition); }
	}
	
	public List<Vector2> positionsList {
		get { return _positionsList; }
		set { _positionsList = value; }
	}

	public void AddNewPosition(Vector2 value) {
		// The Vector2 becomes a Vector3 with a z of zero, and worldPosition and rayPosition use
		// that depth.
		rawPosition = value;
		positionsList.Add(value);
	}

	public Vector2 GetWorldPosition()
	{
		return Camera.main.ScreenToWorldPoint(GetLastPosition());
	}

	public Vector2 GetPreLastWorldPosition() {
		return Camera.main.ScreenToWorldPoint(GetPreLastPosition());
	}

	/// <summary>
	/// Throws if no position has been added yet.
	/// </summary>
	public Vector2 GetLastPosition() {
		return positionsList[positionsList.Count - 1];
	}
	
	public Vector2 GetPreLastPosition() {
		if (positionsList.Count > 1) {
			return positionsList[positionsList.Count - 2];
		}
		
		return GetLastPosition();
	}
	
	/// <summary>
	/// With one sample there is no previous point, so the position itself is returned instead of a
	/// zero vector.
	/// </summary>
	public Vector2 GetDirection() {
		if (positionsList.Count > 1) {
			return GetLastPosition() - GetPreLastPosition();
		}
		
		return GetLastPosition();
	}

	public Vector2 GetWorldDirection() {
		if (positionsList.Count > 1) {
			return Camera.main.ScreenToWorldPoint(GetLastPosition()) - Camera.main.ScreenToWorldPoint(GetPreLastPosition());
		}
		
		return Camera.main.ScreenToWorldPoint(GetLastPosition());
	}

    public GameObject target2D {
		get { return _target2D; }
		set { _target2D = value; }
	}

    public GameObject target3D {
		get { return _target3D; }
		set { _target3D = value; }
	}

    public float time { get { return _time; } set { _time = value; } }
}
