/*
 * Loads block colours from a JSON resource into a static list, looks them up by level, and
 * converts hex through a temporary BlockColor. Init must run before any lookup, because the list
 * starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorsModel
{
	public const string COLORS_PATH = "Colors/Colors";

	public static bool colorsLoaded;

	public static List<BlockColor> colorsList = new List<BlockColor>();

	public static string EditorColorsListPath
	{
		get { return "Assets/Resources/" + COLORS_PATH + ".json"; }
	}

	public static void Init()
	{
		ExtractColorCollection();
		colorsLoaded = true;
	}

	public static void ExtractColorCollection()
	{
		TextAsset colorsAsset = Resources.Load<TextAsset>(COLORS_PATH);
		// Replaces the whole list; if the asset is missing, colorsAsset is null and this line
		// throws.
		colorsList = JsonUtility.FromJson<ColorsCollection>(colorsAsset.text).Colors;
	}

	public static BlockColor GetBlockColorByLevel(int level)
	{
		foreach (BlockColor blockColor in colorsList)
		{
			if (blockColor.Level == level)
			{
				return blockColor;
			}
		}
		// Returns null when no colour has this level, so callers that read the result straight
		// away will throw.
		return null;
	}

	public static Color GetColorByLevel(int level)
	{
		return HexToColor(GetRawColorByLevel(level));
	}

	/// <summary>
	/// Level 0 is an empty block, coloured by the current UI scheme.
	/// </summary>
	public static string GetRawColorByLevel(int level)
	{
		if (level == 0)
		{
			// Level 0 takes its colour from the current default graphics rather than from the
			// loaded list.
			return BlockResourcesController.GetInstance().GetDefaultGraphics().empty_block_color;
		}

		// A level missing from the list gives null here, and reading ColorValue then throws.
		return GetBlockColorByLevel(level).ColorValue;
	}

	public static Color HexToColor(string hex)
	{
		return new BlockColor(0, hex).GetUnityColor();
	}

	public static string ColorToHex(Color32 color)
	{
		BlockColor blockColor = new BlockColor(0, string.Empty);
		blockColor.SetColorValue(color);
		return blockColor.ColorValue;
	}
}
