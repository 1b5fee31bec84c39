/// <summary>
/// Curves that Easing.GetEasingFunction maps; any other value falls back to Linear.
/// </summary>
public enum Ease
{
	Linear		= 0,
	EaseInSine	= 1,
	EaseOutSine	= 2
}
