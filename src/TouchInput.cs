/// <summary>
/// Names the touch gesture event types as string constants, so switch statements like the handlers'
/// ones match types by value; the list gathers all twelve names.
/// </summary>
public static class TouchInput 
{
	public const string DOWN = "TOUCH_DOWN";
	public const string UP = "TOUCH_UP";
	public const string TAP = "TOUCH_TAP";
	public const string MOVE = "TOUCH_MOVE";
	public const string HOLD = "TOUCH_HOLD";
	public const string DOUBLE_FINGER_TAP = "DOUBLE_FINGER_TAP";
	public const string DOUBLE_FINGER_HOLD = "DOUBLE_FINGER_HOLD";

	public const string ZOOM = "ZOOM";
	public const string ZOOM_IN = "ZOOM_IN";			//zooming positive onwards
	public const string ZOOM_OUT = "ZOOM_OUT";		//zooming negative onwards

	public const string DOUBLE_MOVE = "DOUBLE_MOVE";
	public const string DOUBLE_MOVE_PARALLEL = "DOUBLE_MOVE_PARALLEL";

	/// <summary>
	/// Contains each constant declared above exactly once.
	/// </summary>
	public static string[] TOUCH_INPUT_LIST = { DOWN, UP, TAP, MOVE, HOLD, 
		ZOOM, ZOOM_IN, ZOOM_OUT,
		DOUBLE_FINGER_TAP, DOUBLE_FINGER_HOLD,
		DOUBLE_MOVE, DOUBLE_MOVE_PARALLEL};
}
