/*
 * Loads the scheme collection from a Resources JSON file, selects the current scheme and raises
 * AdjustUIScheme so every subscribed element recolours itself. Init reads the file and selects the
 * scheme with Id DarkScheme before marking itself initialised.
 */
using System;
using UnityEngine;

/// <summary>
/// Class that loads and stores UIScheme files and managers changes
/// </summary>
public class UISchemeManager : BaseManager 
{
	public static string UISchemesJsonPath 			= "UISchemes/UISchemes";
	/// <summary>
	/// Resources.Load takes the path without the folder or extension, while the editor writes to
	/// the full asset path. Both name the same JSON file.
	/// </summary>
	public static string UISchemesJsonPathEditor 	= "Assets/Resources/" + UISchemesJsonPath + ".json";
	
	public UISchemeCollection uiSchemeCollection;

	public UISchemeType currentSchemeType;

	public UIScheme currentScheme;

	/// <summary>
	/// Event that fires when a new Scheme is set
	/// </summary>
	public static event Action AdjustUIScheme;

	public override void Init()
	{
		ReadUISchemeJson();

		SetUIScheme("DarkScheme");

		Initialized = true;
	}

	/// <summary>
	/// Takes the first scheme whose Id matches. With no match the previous scheme stays current,
	/// but the event is still raised.
	/// </summary>
	public void SetUIScheme(string value)
	{
		foreach(UIScheme scheme in uiSchemeCollection.UISchemes)
		{
			if(scheme.Id == value)
			{
				currentScheme = scheme;
				break;
			}
		}

		// Set ui.
		if(AdjustUIScheme != null)
			AdjustUIScheme();
	}

	public void SetUIScheme(UISchemeType UIScheme)
	{
		currentSchemeType = UIScheme;

		UpdateCurrentScheme();

		// Set ui.
		if(AdjustUIScheme != null)
			AdjustUIScheme();
	}

	public void ReadUISchemeJson()
	{
		uiSchemeCollection = JsonUtility.FromJson<UISchemeCollection>(Resources.Load<TextAsset>(UISchemesJsonPath).text);
	}

	private void UpdateCurrentScheme()
	{
		string currentSchemeId = GetCurrentSchemeId();

		Debug.Log("currentSchemeId = " + currentSchemeId);

		foreach(UIScheme uiScheme in uiSchemeCollection.UISchemes)
		{
			if(uiScheme.Id == currentSchemeId)
			{
				currentScheme = uiScheme;
				return;
			}
		}
	}

	/// <summary>
	/// Both named cases return the member's own name, so every value maps to the Id equal to its
	/// enum name.
	/// </summary>
	private string GetCurrentSchemeId()
	{
		switch (currentSchemeType)
		{
			case UISchemeType.DarkScheme:
				return "DarkScheme";

			case UISchemeType.LightScheme:
				return "LightScheme";

			default:
				return currentSchemeType.ToString();
		}
	}

	/// <summary>
	/// Converts the stored hex string on each call, so currentScheme must already have been set by
	/// a matching SetUIScheme.
	/// </summary>
	public Color GetColorForUIType(UISchemeElement.UIType uiType)
	{
		switch (uiType)
		{
			case UISchemeElement.UIType.Background:
				return ColorsModel.HexToColor(currentScheme.BackgroundColorHex);

			case UISchemeElement.UIType.TextGeneral:
				return ColorsModel.HexToColor(currentScheme.TextGeneralColorHex);

			case UISchemeElement.UIType.TextShadow:
				return ColorsModel.HexToColor(currentScheme.TextShadowColorHex);

			case UISchemeElement.UIType.UIElementBackground:
				return ColorsModel.HexToColor(currentScheme.UIElementBackgroundColorHex);

			case UISchemeElement.UIType.UIElementShadow:
				return ColorsModel.HexToColor(currentScheme.UIElementShadowColorHex);

			case UISchemeElement.UIType.EmptyBlock:
				return ColorsModel.HexToColor(currentScheme.EmptyBlockColorHex);

			case UISchemeElement.UIType.DisabledButton:
				return ColorsModel.HexToColor(currentScheme.DisabledButtonColorHex);

			default:
				return ColorsModel.HexToColor(currentScheme.BackgroundColorHex);
		}
	}
}
