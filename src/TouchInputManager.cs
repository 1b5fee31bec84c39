/*
 * Turns each frame's touch input into touch events and two-finger gestures, passing each one to
 * Dispatch. A static dictionary keyed by finger id holds one TouchData per finger from its down
 * event onward, and moves and holds extend that stored record. After every touch of the frame has
 * been processed, gesture detection runs over the stored records. Only then are ended, canceled or
 * untracked fingers removed, so a finger lifted this frame can still join a double-finger tap.
 * Parallel moves claim their touches before the zoom check runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TouchInputManager : UserInputManager {

	
	// Constants -------
	private const float TAP_THRESHOLD = 0.25f; // Touch Down in a time dif less than this will be dispatch a Tap


	// Statics ---------
	static Dictionary<int, TouchData> touchCollection = new Dictionary<int, TouchData>();

	// Public Methods --
	public static void Initialize () {

		TouchData data = new TouchData ();
		data.target2D = GetHit2DObject (new Vector3 ());
		data.target3D = GetHit3DObject (new Vector3 ());

		// Replacing the collection drops any finger tracked before this call.
		touchCollection = new Dictionary<int, TouchData> ();

		PopulateDictionary(TouchInput.TOUCH_INPUT_LIST);
	}

	public static void Update() {

		List<int> notUpdateTouches = new List<int>();
		// Each touch starts as a fresh record with this frame's snapshot, one position and the 2D
		// object under the finger. Moves and holds switch to the stored record instead.
		for (int i = 0; i < Input.touchCount; i++) {
			
			Touch touch = Input.GetTouch(i);
			TouchData inputData = new TouchData();
			inputData.setTouchData(touch);
			inputData.AddNewPosition(touch.position);
			inputData.target2D = GetHit2DObject(touch.position);

			switch (touch.phase) {
			case TouchPhase.Began:
				inputData.type = "TOUCH_DOWN";
				inputData.hasGesture = false;
				// Overwrites any record already stored for this finger, so each press starts a new
				// position history and a new start time.
				RegisterTouch(inputData);
				Dispatch(inputData);
				break;
			case TouchPhase.Ended:
				inputData.type = "TOUCH_UP";
				inputData.hasGesture = false;
				// Read before UpdateTouchData replaces it, because its time is that of the down
				// event.
				TouchData previousTouch = GetTouch (touch.fingerId);
				Dispatch(inputData);
				UpdateTouchData(inputData);

				if (CompareTargets(previousTouch, inputData)) {
					// For example, down at 1.00 s and up at 1.20 s gives 0.20, which is below the
					// threshold, so the record is dispatched again as TOUCH_TAP. A finger with no
					// stored down gets no tap, because CompareTargets rejects null.
					float t = inputData.time - previousTouch.time;
					if (t < TAP_THRESHOLD) {
						inputData.type = "TOUCH_TAP";
						UpdateTouchData(inputData);
						Dispatch(inputData);
					}
				}

				// Queued rather than removed now, so this frame's gesture checks still see the
				// lifted finger.
				notUpdateTouches.Add(inputData.fingerId);


				
				break;
			case TouchPhase.Canceled:
				inputData.type = "TOUCH_UP";
				inputData.hasGesture = false;
				TouchData previousTouch2 = GetTouch (touch.fingerId);
				Dispatch(inputData);
				UpdateTouchData(inputData);

				if (CompareTargets(previousTouch2, inputData)) {
					float t2 = inputData.time - previousTouch2.time;
					if (t2 < TAP_THRESHOLD) {
						inputData.type = "TOUCH_TAP";
						UpdateTouchData(inputData);
						Dispatch(inputData);
					}
				}

				notUpdateTouches.Add(inputData.fingerId);
				break;
			case TouchPhase.Stationary:

				// Continues the stored record, so its history grows and its start time stays that
				// of the down event. A finger with no stored record is only queued for removal.
				inputData = GetTouch(touch.fingerId);

				if (inputData != null) {
					inputData.hasGesture = false;
					inputData.setTouchData(touch);
					inputData.AddNewPosition(touch.position);
					inputData.type = "TOUCH_HOLD";
					UpdateTouchData(inputData);
					Dispatch(inputData);
				}else {
					notUpdateTouches.Add(touch.fingerId);
				}
				break;
			case TouchPhase.Moved:
				inputData = GetTouch(touch.fingerId);

				if (inputData != null) {
					inputData.hasGesture = false;
					inputData.setTouchData(touch);
					inputData.AddNewPosition(touch.position);
					inputData.type = "TOUCH_MOVE";
					UpdateTouchData(inputData);
					Dispatch(inputData);
				}else {
					notUpdateTouches.Add(touch.fingerId);
				}
				break;
			}
		}

		CheckForGestures();

		foreach (int index in notUpdateTouches) {
			RemoveTouch(index);
		}
	}

	private static void CheckForGestures() {

		// Clears last pass's claims, so every stored touch is available again.
		foreach (TouchData touch in touchCollection.Values) touch.usedGesture = false;

		CheckForDoubleFingerTapGesture ();
		CheckForDoubleMoveParallelGesture ();
		CheckForZoomGestures ();
	}

	/// <summary>
	/// Pairs two distinct fingers whose records are TOUCH_TAP and not yet in a gesture. Building
	/// the gesture attaches it to both touches and records its id, so touches tapped together in
	/// this pass are skipped later in the loops.
	/// </summary>
	private static void CheckForDoubleFingerTapGesture() {
		List<int> usedGestures = new List<int>();

		if (GetTouchesCount () < 2) return;

		List<TouchData> tapTouchList = GetTouchList ();
		GestureData gestureData = null;
		for (int i = 0; i < tapTouchList.Count; i++) {
			TouchData firstTouch = tapTouchList [i];

			GestureData firstGesture = firstTouch.GetGesture("DOUBLE_FINGER_TAP");
			if (firstGesture != null && usedGestures.IndexOf(firstGesture.id) != -1) continue;
		
			if (firstTouch.usedGesture || firstTouch.hasGesture || firstTouch.type != "TOUCH_TAP") continue;

			for (int j = 0; j < tapTouchList.Count; j++) {
				TouchData secondTouch = tapTouchList [j];

				GestureData secondGesture = secondTouch.GetGesture("DOUBLE_FINGER_TAP");
				if (secondGesture != null && usedGestures.IndexOf(secondGesture.id) != -1) continue;

				if (secondTouch.usedGesture || secondTouch.hasGesture || secondTouch.type != "TOUCH_TAP"
				    || firstTouch.fingerId == secondTouch.fingerId
					) continue;

				gestureData = new GestureData ("DOUBLE_FINGER_TAP", new List<TouchData> { 
					firstTouch, 
					secondTouch
				});

				usedGestures.Add (gestureData.id);

				firstTouch.hasGesture = true;
				secondTouch.hasGesture = true;

				Dispatch (gestureData);
			}
		}
	}

	/// <summary>
	/// Works like the tap check, but for TOUCH_MOVE touches reported as parallel. Paired touches
	/// are marked usedGesture, so neither joins another parallel pair and the zoom check ignores
	/// both.
	/// </summary>
	private static void CheckForDoubleMoveParallelGesture() {

		List<int> usedGestures = new List<int>();

		if (GetTouchesCount () < 2) return;

		List<TouchData> moveTouchList = GetTouchList ();
		GestureData gestureData = null;

		for (int i = 0; i < moveTouchList.Count; i++) {
			TouchData firstTouch = moveTouchList [i];
			GestureData firstGesture = firstTouch.GetGesture("DOUBLE_MOVE_PARALLEL");
			if (firstGesture != null && usedGestures.IndexOf(firstGesture.id) != -1) continue;

			if ( firstTouch.usedGesture || firstTouch.type != "TOUCH_MOVE") continue;

			for (int j = 0; j < moveTouchList.Count; j++) {
				TouchData secondTouch = moveTouchList [j];
				GestureData secondGesture = secondTouch.GetGesture("DOUBLE_MOVE_PARALLEL");
				
				if (secondGesture != null && usedGestures.IndexOf(secondGesture.id) != -1) continue;

				if (secondTouch.usedGesture || secondTouch.type != "TOUCH_MOVE"
				    || firstTouch.fingerId == secondTouch.fingerId
				) continue;

				if(HasDirection(TouchDirection.PARALLEL, firstTouch, secondTouch)) {

					gestureData = new GestureData ("DOUBLE_MOVE_PARALLEL", new List<TouchData> { 
						firstTouch, 
						secondTouch
					});

					usedGestures.Add (gestureData.id);

					firstTouch.usedGesture = true; 
					secondTouch.usedGesture = true;

					firstTouch.hasGesture = true;
					secondTouch.hasGesture = true;
					Dispatch(gestureData);
				}
			}
		}
	}

	/// <summary>
	/// Considers any unclaimed pair, whatever its event type, and examines each ordered pair, so
	/// fingers i and j are tested as both (i, j) and (j, i).
	/// </summary>
	private static void CheckForZoomGestures () {
		List<int> usedGestures = new List<int>();

		if (GetTouchesCount () < 2) return;

		List<TouchData> moveTouchList = GetTouchList ();
		GestureData gestureData = null;
		for (int i = 0; i < moveTouchList.Count; i++) {
			TouchData firstTouch = moveTouchList [i];

			if ( firstTouch.usedGesture) continue;

			for (int j = 0; j < moveTouchList.Count; j++) {
				TouchData secondTouch = moveTouchList [j];

				if (secondTouch.usedGesture 
				    || firstTouch.fingerId == secondTouch.fingerId
				) continue; 

				if(HasDirection(TouchDirection.DIVERGE, firstTouch, secondTouch)) {

					gestureData = new GestureData ("ZOOM_IN", new List<TouchData> { 
						firstTouch, 
						secondTouch
					});

					usedGestures.Add (gestureData.id);

					firstTouch.hasGesture = true;
					secondTouch.hasGesture = true;
					Dispatch(gestureData);
				}

				if(HasDirection(TouchDirection.CONVERGE, firstTouch, secondTouch)) {

					gestureData = new GestureData ("ZOOM_OUT", new List<TouchData> { 
						firstTouch, 
						secondTouch
					});

					usedGestures.Add (gestureData.id);

					firstTouch.hasGesture = true;
					secondTouch.hasGesture = true;
					Dispatch(gestureData);
				}
			}
		}
	}

	/// <summary>
	/// Returns every relation that holds, so one pair can be both parallel and diverging. For
	/// example, one finger moves from (0,10) to (1,11) and the other from (0,0) to (1,-1). Their
	/// distance grows from 10 to 12, so DIVERGE is added; both X signs are 1, so PARALLEL is added
	/// as well.
	/// </summary>
	private static List<TouchDirection> GetTouchesDirections(TouchData firstTouch, TouchData secondTouch) {

		List<TouchDirection> touchesDirections = new List<TouchDirection>();

		if( (firstTouch.GetDirectionXSign() != secondTouch.GetDirectionXSign() 
		     && firstTouch.GetDirectionYSign() != secondTouch.GetDirectionYSign()) 
		   ||
		   (firstTouch.GetDirectionXSign() != secondTouch.GetDirectionXSign() 
		    && firstTouch.GetDirectionYSign() == secondTouch.GetDirectionYSign())
		   ||
		   (firstTouch.GetDirectionXSign() == secondTouch.GetDirectionXSign() 
		    && firstTouch.GetDirectionYSign() != secondTouch.GetDirectionYSign()))
		   {
			// Equal distances add neither relation, as with single-position touches, whose
			// previous position equals their last.
			if (Vector2.Distance (firstTouch.GetLastPosition (), secondTouch.GetLastPosition ()) 
			    > Vector2.Distance (firstTouch.GetPreLastPosition (), secondTouch.GetPreLastPosition ())) {
				touchesDirections.Add (TouchDirection.DIVERGE);
			}

			if (Vector2.Distance (firstTouch.GetLastPosition (), secondTouch.GetLastPosition ()) 
			    < Vector2.Distance (firstTouch.GetPreLastPosition (), secondTouch.GetPreLastPosition ())) {
				touchesDirections.Add (TouchDirection.CONVERGE);
			}
		}

		// Both touches must have moved, and at least one axis must share its sign.
		if(firstTouch.GetDirection().magnitude != 0) 
		if(secondTouch.GetDirection().magnitude != 0) 
		if(firstTouch.GetDirectionXSign() == secondTouch.GetDirectionXSign() 
		   || firstTouch.GetDirectionYSign() == secondTouch.GetDirectionYSign()) {

			touchesDirections.Add (TouchDirection.PARALLEL);
		}

		return touchesDirections;

	}

	private static bool HasDirection(TouchDirection directionDesired, TouchData firstTouch, TouchData secondTouch) {
		List<TouchDirection> tds = GetTouchesDirections (firstTouch, secondTouch);

		foreach (TouchDirection td in tds) {
			if (td == directionDesired) return true;
		}

		return false;
	}

	/// <summary>
	/// True when both records share a non-null 2D or 3D target, or when neither record has any
	/// target. False if either record is null.
	/// </summary>
	private static bool CompareTargets(TouchData firstTouch, TouchData secondTouch) {
		if (firstTouch == null
		    || secondTouch == null) {
			return false;
		}

		if ((firstTouch.target2D != null && firstTouch.target2D == secondTouch.target2D)
		    || (firstTouch.target3D != null && firstTouch.target3D == secondTouch.target3D)) {
			return true;
		}

		if (
			(firstTouch.target2D == null && secondTouch.target2D == null)
			&&
			(firstTouch.target3D == null && secondTouch.target3D == null)
		) {
			return true;
		}

		return false;
	}

	private static void RegisterTouch(TouchData touchData) {
		bool key = touchCollection.ContainsKey(touchData.fingerId);
		if(key) {
			touchCollection[touchData.fingerId] = touchData;
		}else {
			touchCollection.Add (touchData.fingerId, touchData);
		}
	}

	private static TouchData GetTouch(int fingerId) {
		TouchData t = null;

		bool key = touchCollection.ContainsKey(fingerId);
		if(key) {
			t = touchCollection [fingerId]; 	
		}

		return t;
	}

	/// <summary>
	/// Only overwrites an existing entry, so an unregistered finger is not added.
	/// </summary>
	private static void UpdateTouchData(TouchData touchData) {
		bool key = touchCollection.ContainsKey(touchData.fingerId);
		if(key) {
			touchCollection[touchData.fingerId] = touchData;
		}
	}

	private static List<TouchData> GetTouchList() {
		List<TouchData> list = new List<TouchData> ();
		
		string s = string.Empty;
		foreach (int i in touchCollection.Keys) {
			list.Add (touchCollection [i]);
			s += i.ToString() + ",";
		}

		return list;
	}

	private static int GetTouchesCount() {
		return touchCollection.Keys.Count;
	}
	
	private static void RemoveTouch(int fingerId) {
		bool key = touchCollection.ContainsKey(fingerId);
		if(key) {
			touchCollection.Remove (fingerId);
		}
	}

	private static void RemoveTouch(TouchData touchDataValue) {

		bool key = touchCollection.ContainsKey(touchDataValue.fingerId);
		if(key) {
			touchCollection.Remove (touchDataValue.fingerId);
		}
	}

}
