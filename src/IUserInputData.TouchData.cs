/*
 * Tracks one finger across frames. It holds a growing list of screen positions, a copy of the
 * latest Touch fields, the gestures the finger belongs to, and two flags the manager sets while
 * detecting gestures. The manager compares fingers through the direction and sign methods, which
 * are built on the positions. The gesture list holds at most one entry per gesture type, because
 * attaching a gesture replaces any earlier one of the same type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TouchData : IUserInputData
{
    /// <summary>
    /// Set when this touch is paired into a gesture during detection, and cleared whenever the
    /// manager processes this finger in a new frame.
    /// </summary>
    public bool hasGesture = false;
    private string _type;
    private float _time;
    private GameObject _target2D;
    private GameObject _target3D;
	/// <summary>
	/// Claims a touch for a parallel-move pair, so later pairings in the same pass skip it. It is
	/// reset for every stored touch at the start of each gesture check.
	/// </summary>
	public bool usedGesture = false;

	
	private List<Vector2> _positionsList = new List<Vector2>();
	
	private List<GestureData> _gesturesList = new List<GestureData>();
	
	private float _altitudeAngle;
	private float _azimuthAngle;
	private Vector2 _deltaPosition;
	private float _deltaTime;
	private int _fingerId;
	private float _maximumPossiblePressure;
	private TouchPhase _phase;
	private Vector2 _position;
	private float _pressure;
	private float _radius;
	private float _radiusVariance;
	private Vector2 _rawPosition;
	private int _tapCount;

    
    public TouchData ()
    {
        time = Time.time;
    }
	
	
	// Getters and Setters
    
    public string type { get { return _type; } set { _type = value; } }
    
    public float time { get { return _time; } set { _time = value; } }
    
    public GameObject target2D { get { return _target2D; } set { _target2D = value; } }
    
    public GameObject target3D { get { return _target3D; } set { _target3D = value; } }

	public List<Vector2> positionsList { get { return _positionsList; } set { _positionsList = value; } }
	
	public Vector2 GetInitialPosition() {
		// Throws if no position was recorded.
		return positionsList[0];
	}
	
	public Vector2 GetLastPosition() {
		return positionsList[positionsList.Count - 1];
	}
	
	public Vector2 GetPreLastPosition() {
		if (positionsList.Count > 1) {
			return positionsList[positionsList.Count - 2];
		}
		
		return GetLastPosition();
	}
	
	public void AddNewPosition(Vector2 value) {
		
		positionsList.Add(value);
	}
	
	/// <summary>
	/// With only one sample, the last position itself is returned, so a fresh touch reports its
	/// screen position as its direction.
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
	
	/// <summary>
	/// Gives the sign of horizontal movement as 1, -1 or 0. For a one-sample touch this is the sign
	/// of the position's x.
	/// </summary>
	public int GetDirectionXSign() {
		
		if (GetDirection().x > 0) {
			return 1;
		}
		
		if (GetDirection().x < 0) {
			return -1;
		}
		
		if (GetDirection().x == 0) {
			return 0;
		}
		
		return 0;
	}

	/// <summary>
	/// Gives the sign of vertical movement as 1, -1 or 0, with the same one-sample fallback as the
	/// X version.
	/// </summary>
	public int GetDirectionYSign() {
		
		if (GetDirection().y > 0) {
			return 1;
		}
		
		if (GetDirection().y < 0) {
			return -1;
		}
		
		if (GetDirection().y == 0) {
			return 0;
		}
		
		return 0;
	}

	public Vector2 GetWorldPosition() {
		return Camera.main.ScreenToWorldPoint(GetLastPosition());
	}
	
	public Vector2 GetPreLastWorldPosition() {
		return Camera.main.ScreenToWorldPoint(GetPreLastPosition());
	}

	public List<GestureData> gesturesList { get { return _gesturesList; } set { _gesturesList = value; } }

	/// <summary>
	/// Keeps one gesture per type: a new gesture replaces an earlier one of the same type at its
	/// index; otherwise it is appended.
	/// </summary>
	public void AttachGesture(GestureData gestureData) {
		GestureData currentGestureData = GetGesture(gestureData.type);

		if (currentGestureData == null) {
			gesturesList.Add(gestureData);
		}else {
			gesturesList[gesturesList.IndexOf(currentGestureData)] = gestureData;
		}
	}

	public GestureData GetGesture(string type) {
		foreach(GestureData gesture in gesturesList) {
			if (gesture.type == type) return gesture;
		}
		return null;
	}

	/// <summary>
	/// Does nothing if no gesture of that type is attached.
	/// </summary>
	public void RemoveGesture(string type) {
		GestureData gesture = GetGesture(type);
		if (gesture != null) gesturesList.Remove(gesture);
	}
	
	
	/// <summary>
	/// Touch is a struct, so these fields keep this snapshot's values until this method is called
	/// again.
	/// </summary>
	public void setTouchData(Touch value) {
		_altitudeAngle = value.altitudeAngle;
		_azimuthAngle = value.azimuthAngle;
		_deltaPosition = value.deltaPosition;
		_deltaTime = value.deltaTime;
		_fingerId = value.fingerId;
		_maximumPossiblePressure = value.maximumPossiblePressure;
		_phase = value.phase;
		_position = value.position;
		_pressure = value.pressure;
		_radius = value.radius;
		_radiusVariance = value.radiusVariance;
		_rawPosition = value.rawPosition;
		_tapCount = value.tapCount;
	}
	
	public float altitudeAngle {get {return _altitudeAngle;}}
	public float azimuthAngle {get {return _azimuthAngle;}}
	public Vector2 deltaPosition {get {return _deltaPosition;}}
	public float deltaTime {get {return _deltaTime;}}
	public int fingerId {get {return _fingerId;}}
	public float maximumPossiblePressure {get {return _maximumPossiblePressure;}}
	public TouchPhase phase {get {return _phase;}}
	public Vector2 position {get {return _position;}}
	public float pressure {get {return _pressure;}}
	public float radius {get {return _radius;}}
	public float radiusVariance {get {return _radiusVariance;}}
	public Vector2 rawPosition {get {return _rawPosition;}}
	public int tapCount {get {return _tapCount;}}
	
}
