/// <summary>
/// Board layout source, either randomly generated or taken from a predefined layout.
/// </summary>
public enum BoardType {
	RANDOM		= 0,
	PREDEFINED	= 1
}
