/// <summary>
/// Colour schemes the UI can use, dark, light or two custom ones.
/// </summary>
public enum UISchemeType {
	DarkScheme		= 0,
	LightScheme		= 1,
	CustomScheme1	= 2,
	CustomScheme2	= 3,
}
