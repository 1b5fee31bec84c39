/*
 * A serializable record of one board block: its position, its level, its type stored as an int,
 * and which of its four sides have blocked links. Colour lookups go to ColorsModel by level.
 * Blocked links are held both as a four-digit serialized string and as a BlockedLinksData object
 * that is built the first time it is asked for.
 */
using UnityEngine;

[System.Serializable]
public class BlockData  {	
	public float x;
	public float y;
	public int level;
	public int typeValue;
	[SerializeField]
	private BlockedLinksData blockedLinksData;
	[SerializeField]
	private string blockedLinks = string.Empty;

	public BlockData()
	{
		
	}

	public string GetLevelRichText() {
		string blockLevel = level.ToString();

		return blockLevel;
	}

	public string color {
		get {
			return ColorsModel.GetRawColorByLevel(level);
		}
	}
	public Vector2 position {
		get {
			return new Vector2(x, y);
		}
		set {
			x = value.x;
			y = value.y;
		}
	}
	public Color GetUnityColor() {
		return ColorsModel.HexToColor(color);
	}
	public BlockColor GetBlockColor() {
		return ColorsModel.GetBlockColorByLevel(level);
	}
	public BlockType type {
		get {
			return (BlockType) typeValue;
		}
		set {
			typeValue = (int)value;
		}
	}
	public string typeString {
		get {
			return ((BlockType) typeValue).ToString();
		}
		set {
			// Enum.Parse needs an exact BlockType name and throws on any other text.
			typeValue = (int) (BlockType)System.Enum.Parse(typeof(BlockType), value);
		}
	}

	public void SetBlockedLinks(string value) {
		// Reads the digits in the order top, right, bottom, left, and any non-zero digit blocks
		// that side, so "1010" blocks top and bottom. Strings of any other length leave the
		// current data as it is. This method does not update the raw blockedLinks string.
		if (value.Length == 4) {
			blockedLinksData = new BlockedLinksData();

			blockedLinksData.top	 	= int.Parse(value[0].ToString()) == 0 ? false : true;
			blockedLinksData.right	 	= int.Parse(value[1].ToString()) == 0 ? false : true;
			blockedLinksData.bottom		= int.Parse(value[2].ToString()) == 0 ? false : true;
			blockedLinksData.left	 	= int.Parse(value[3].ToString()) == 0 ? false : true;
		}
	}

	public BlockedLinksData GetBlockedLinksData() {
		// Builds the object once, from the serialized string when that string has exactly four
		// characters. After that, the same object is returned.
		if (blockedLinksData == null) {
			blockedLinksData = new BlockedLinksData();

			if (blockedLinks.Length == 4) {
				blockedLinksData.top	 	= int.Parse(blockedLinks[0].ToString()) == 0 ? false : true;
				blockedLinksData.right	 	= int.Parse(blockedLinks[1].ToString()) == 0 ? false : true;
				blockedLinksData.bottom		= int.Parse(blockedLinks[2].ToString()) == 0 ? false : true;
				blockedLinksData.left	 	= int.Parse(blockedLinks[3].ToString()) == 0 ? false : true;
			}
		}
		
		return blockedLinksData;
	}

	public string GetBlockedLinksRaw() {
		return blockedLinks;
	}

	public override string ToString()
	{
		string value = string.Empty;
		value += "Type: " + type.ToString() + ", ";
		value += "Level: " + level.ToString() + ", ";
		value += "Position: " + position + ", ";
		value += "Blocked Links: " + blockedLinksData + "|" + blockedLinks;
		return value;
	}	

	public BlockData GetCopy() {
		// The copy shares the same BlockedLinksData object and does not carry the raw blockedLinks
		// string.
		return new BlockData() {
			level = level,
			type = type,
			position = position,
			blockedLinksData = blockedLinksData,
		};
	}
}
