/*
 * Lets colour schemes be edited in the Unity editor while not playing. On each frame outside play
 * mode it raises AdjustUISchemeListener with itself, so every subscribed element pulls its colour
 * from the inspector fields. UpdateScheme copies a chosen scheme's hex colours into those fields.
 * SaveScheme writes them back and rewrites the whole scheme collection to the editor JSON file,
 * and SetSchemesList must supply that collection before saving.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Helper class to edit a Scheme template
/// </summary>
[ExecuteInEditMode]
public class UISchemeEditorManager : MonoBehaviour 
{
	public static event Action<UISchemeEditorManager> AdjustUISchemeListener;

	private UIScheme selectedScheme;

	private UISchemeCollection uiSchemeCollections;

	public Color background = Color.black;
	public Color uiElementBackground = Color.black;
	public Color uiElementShadow = Color.black;
	public Color textGeneral = Color.black;
	public Color textShadow = Color.black;
	public Color emptyBlockColor = Color.black;
	public Color disabledButtonColor = Color.black;

	private void Update()
	{
		if(Application.isEditor && !Application.isPlaying)
		{
			if(AdjustUISchemeListener != null)
				AdjustUISchemeListener(this);
		}
	}

	public void UpdateScheme(UIScheme value)
	{
		if(selectedScheme != value)
		{
			// Clearing every listener on a scheme change is recoverable, because each element
			// re-registers itself in its own edit-mode Update.
			AdjustUISchemeListener = null;

			selectedScheme = value;

			background = ColorsModel.HexToColor(selectedScheme.BackgroundColorHex);

			uiElementBackground = ColorsModel.HexToColor(selectedScheme.UIElementBackgroundColorHex);

			uiElementShadow = ColorsModel.HexToColor(selectedScheme.UIElementShadowColorHex);

			textGeneral = ColorsModel.HexToColor(selectedScheme.TextGeneralColorHex);

			textShadow = ColorsModel.HexToColor(selectedScheme.TextShadowColorHex);

			emptyBlockColor = ColorsModel.HexToColor(selectedScheme.EmptyBlockColorHex);

			disabledButtonColor = ColorsModel.HexToColor(selectedScheme.DisabledButtonColorHex);
        }
	}

	public void SaveScheme()
	{
		if(selectedScheme == null)
			return;

		// Fields are converted back to hex before the scheme replaces the collection entry that
		// has the same Id.
		selectedScheme.BackgroundColorHex = ColorsModel.ColorToHex(background);

		selectedScheme.UIElementBackgroundColorHex = ColorsModel.ColorToHex(uiElementBackground);

		selectedScheme.UIElementShadowColorHex = ColorsModel.ColorToHex(uiElementShadow);

		selectedScheme.TextGeneralColorHex = ColorsModel.ColorToHex(textGeneral);

		selectedScheme.TextShadowColorHex = ColorsModel.ColorToHex(textShadow);

		selectedScheme.EmptyBlockColorHex = ColorsModel.ColorToHex(emptyBlockColor);

		selectedScheme.DisabledButtonColorHex = ColorsModel.ColorToHex(disabledButtonColor);

		uiSchemeCollections.UpdateScheme(selectedScheme);

		string scheme = JsonUtility.ToJson(uiSchemeCollections, true);

		// FileMode.Create overwrites any existing file, so each save writes the whole collection,
		// not just the edited scheme.
		using (FileStream fileStream = new FileStream(UISchemeManager.UISchemesJsonPathEditor, FileMode.Create))
		{
			using (StreamWriter streamWriter = new StreamWriter(fileStream))
			{
				Debug.Log("Writing new UISchemes list: " + scheme);

				streamWriter.Write(scheme);
			}
		}
	}

	public Color GetColorForUIType(UISchemeElement.UIType uiType)
	{
		switch (uiType)
		{
			case UISchemeElement.UIType.Background:
				return background;

			case UISchemeElement.UIType.TextGeneral:
				return textGeneral;

			case UISchemeElement.UIType.TextShadow:
				return textShadow;

			case UISchemeElement.UIType.UIElementBackground:
				return uiElementBackground;

			case UISchemeElement.UIType.UIElementShadow:
				return uiElementShadow;

			case UISchemeElement.UIType.EmptyBlock:
				return emptyBlockColor;

			case UISchemeElement.UIType.DisabledButton:
				return disabledButtonColor;

			// Unknown types fall back to the background colour.
			default:
				return background;
		}
	}

	public void SetSchemesList(UISchemeCollection value)
	{
		uiSchemeCollections = value;
	}

	/// <summary>
	/// Returns null instead of an empty array when nothing is subscribed, so callers must check for
	/// null.
	/// </summary>
	public static Delegate[] GetInvocationList()
	{
		if(AdjustUISchemeListener != null)
		{
			return AdjustUISchemeListener.GetInvocationList();
		}

		return null;
	}
}
