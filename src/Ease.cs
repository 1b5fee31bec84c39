public enum Ease
{
	Linear		= 0,
	EaseInSine	= 1,
	EaseOutSine	= 2,
	EaseInQuad	= 3,
	EaseOutQuad	= 4
}
