/// <summary>
/// Lists two slide axes, with vertical as zero and horizontal as one.
/// </summary>
public enum SlideDirection {
	Vertical	= 0,
	Horizontal	= 1
}
