/*
 * Describes one colour of the level palette: a level, a hex colour string and optional names. It
 * converts between hex strings and Unity colours, and builds rich-text labels whose first letter
 * has its own size.
 */
using UnityEngine;

[System.Serializable] 
public class BlockColor
{
    public int Level;
    public string ColorValue;
    public string FullName;
    public string ShortName;
    public string Quote;

    public BlockColor(int _level, string _value, string _fullName, string _shortName)
    {
        Level = _level;
        ColorValue = _value;
        FullName = _fullName;
        ShortName = _shortName;
    }

    public BlockColor(int _level, string _value, string _fullName)
    {
        Level = _level;
        ColorValue = _value;
        FullName = _fullName;
    }

    public BlockColor(int _level, string _value)
    {
        Level = _level;
        ColorValue = _value;
    }

    public Color GetUnityColor()
    {
        return HexToColor(ColorValue);
    }

    /// <summary>
    /// Strips any 0x or # prefix, then reads three hex pairs as red, green and blue; a fourth pair,
    /// read only when eight digits remain, sets alpha, which is otherwise 255. For example,
    /// "#FF8000" gives 255, 128, 0, 255. Fewer than six digits throws.
    /// </summary>
    public Color HexToColor(string hex)
	{
		hex = hex.Replace ("0x", string.Empty);
		hex = hex.Replace ("#", string.Empty);
		byte alpha  = 0xFF;
		byte red    = byte.Parse (hex.Substring (0, 2), System.Globalization.NumberStyles.HexNumber);
		byte green  = byte.Parse (hex.Substring (2, 2), System.Globalization.NumberStyles.HexNumber);
		byte blue   = byte.Parse (hex.Substring (4, 2), System.Globalization.NumberStyles.HexNumber);
		if (hex.Length == 8) {
			alpha = byte.Parse (hex.Substring (6, 2), System.Globalization.NumberStyles.HexNumber);
		}
		return new Color32 (red, green, blue, alpha);
	}

    public void SetColorValue(Color32 value)
    {
        // Writes six uppercase hex digits and drops alpha, so a colour read back through
        // HexToColor is opaque.
        ColorValue = value.r.ToString("X2") + value.g.ToString("X2") + value.b.ToString("X2");
    }

	public string GetFullNameWithLevelRichText(int size)
	{
		string value = string.Empty;
		if (FullName.Length > 0)
		{
			// FullName must not be null. With size 40, Level 7 and FullName "Red", this gives
			// "<size=40>7 R</size>ed".
			value = "<size=" + size + ">" + Level + " " + FullName[0] + "</size>" + FullName.Substring(1);
		}

		return value;
	}

	public string GetFullNameRichText(int size)
	{
		string value = string.Empty;
		if (FullName.Length > 0)
		{
			value = "<size=" + size + ">" + FullName[0] + "</size>" + FullName.Substring(1);
		}

		return value;
	}

    public override string ToString()
    {
        string value = string.Empty;
        value += "Level: " + Level + "\n";
        value += "Color Value: " + ColorValue + "\n";
        value += "Full Name: " + FullName;

        return value;
    }
}
