/*
 * Groups touch records into one multi-finger gesture and derives combined values from them: zoom
 * amounts, an averaged world movement and a blended position. The constructor sets the type before
 * adding touches, because the type setter caps how many touches are accepted. Each accepted touch
 * also gets this gesture attached to it. The id is a random integer from 0 to 9999, and the time
 * is the frame time at creation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class GestureData : IUserInputData
{
    private int _id;
    private string _type;
    private float _time;
    private GameObject _target2D;
    private GameObject _target3D;
    /// <summary>
    /// Touch cap. It stays 99 unless the type setter lowers it to 2 for one of the four double
    /// types, and it is never raised again.
    /// </summary>
    private int _fingerLimit = 99;
    private List<TouchData> _touchDataList = new List<TouchData>();

	public GestureData (string type, List<TouchData> touches)
	{
        this.type = type;

        foreach (TouchData data in touches) {
            AddTouchToList(data);
        }

        // An empty touch list makes this index throw.
        this.target2D = touches[0].target2D;
        this.target3D = touches[0].target3D;

        this.id = UnityEngine.Random.Range(0, 10000);

        this.time = Time.time;
	}


    public GestureData() {
        this.id = UnityEngine.Random.Range(0, 10000);

        this.time = Time.time;
    }
    // Getters and Setters

    public int id { get { return _id; } set { _id = value; } }

    public string type { get { return _type; } 
        set { 
            _type = value; 

            if (type == "DOUBLE_MOVE_PARALLEL"
                || type == "DOUBLE_MOVE"
                || type == "DOUBLE_FINGER_TAP"
                || type == "DOUBLE_FINGER_HOLD") {
                _fingerLimit = 2;
            }
        } 
    }

    public float time { get { return _time; } set { _time = value; } }

    public GameObject target2D { get { return _target2D; } set { _target2D = value; } }

    public GameObject target3D { get { return _target3D; } set { _target3D = value; } }

    public List<TouchData> touchDataList { get { return _touchDataList; } set { _touchDataList = value; } }

    public void AddTouchToList(TouchData data) {
        // Touches past the cap are neither stored nor linked back to this gesture.
        if (_touchDataList.Count < _fingerLimit) {
            _touchDataList.Add(data);
            data.AttachGesture(this);
        }
    }

    /// <summary>
    /// Returns the first touch's world movement length minus the lengths of the others. ZOOM_IN
    /// forces the result to be non-negative and ZOOM_OUT forces it to be non-positive. Lengths 3
    /// and 5 give -2, which becomes 2 for ZOOM_IN.
    /// </summary>
    public float GetZoomScale() {
        Vector2 direction = new Vector2();
        float magnitude = 0;
        
        direction = Vector2.zero;
        
        for (int i = 0; i < touchDataList.Count; i++) {
            direction += touchDataList[i].GetWorldDirection();

            if (i == 0) {
                magnitude = touchDataList[i].GetWorldDirection().magnitude;
            } else {
                magnitude -= touchDataList[i].GetWorldDirection().magnitude;
            }
        }

        if (type == "ZOOM_IN") {
            if (magnitude < 0) {
                magnitude *= -1;
            }
        }
        
        if (type == "ZOOM_OUT") {
            if (magnitude > 0) {
                magnitude *= -1;
            }
        }

        return magnitude;
    }

    /// <summary>
    /// Needs at least two touches. Returns the previous finger distance minus the current one, so
    /// closing fingers give a positive value: 100 apart before and 80 now gives 20.
    /// </summary>
    public float GetZoomCamera()
    {
        Vector2 prevPosTouch1 = touchDataList[0].position - touchDataList[0].deltaPosition;
        Vector2 prevPosTouch2 = touchDataList[1].position - touchDataList[1].deltaPosition;

        float prevTouchDeltaMag = (prevPosTouch1 - prevPosTouch2).magnitude;
        float touchDeltaMag = (touchDataList[0].position - touchDataList[1].position).magnitude;

        float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

        return deltaMagnitudeDiff;
    }

    public Vector2 GetDirection() {
        return new Vector2();
    }

    /// <summary>
    /// Only DOUBLE_MOVE_PARALLEL yields a value, the mean world movement of its touches; for
    /// example, (2,0) and (4,2) give (3,1). Other types return zero.
    /// </summary>
    public Vector2 GetWorldDirection() {

        Vector2 direction = new Vector2();

        switch(type) {
            case "DOUBLE_MOVE_PARALLEL":
                direction = Vector2.zero;

                for(int i = 0; i< touchDataList.Count; i++) {
                    direction += touchDataList[i].GetWorldDirection();
                }

                direction.x /= touchDataList.Count;
                direction.y /= touchDataList.Count;
            break;
        }
        

        return direction;
    }

    /// <summary>
    /// Starts at the first touch and moves halfway toward each further touch, so later touches
    /// weigh more than in a true mean: x values 2, 4 and 8 give 3, then 5.5.
    /// </summary>
    public Vector2 GetWorldPosition()
    {
        Vector2 posiiton = Vector2.zero;
        foreach(TouchData data in touchDataList) { 
            if(posiiton == Vector2.zero) {
                posiiton = data.GetWorldPosition();
            }else {
                posiiton = Vector2.Lerp(posiiton, data.GetWorldPosition(), 0.5f); 
            }
        }

        return posiiton;
    }

    public Vector2 GetPreLastWorldPosition()
    {
        return new Vector2();
    }

    public Vector2 GetLastPosition()
    {
        return new Vector2();
    }

    public Vector2 GetPreLastPosition()
    {
        return new Vector2();
    }
	
}
