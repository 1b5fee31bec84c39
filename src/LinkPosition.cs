/// <summary>
/// Four sides at which a block can link to a neighbour.
/// </summary>
public enum LinkPosition {
	TOP		 	= 0,
	LEFT		= 1,
	RIGHT	 	= 2,
	BOTTOM	 	= 3,
}
