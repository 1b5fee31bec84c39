/*
 * Colours one GameObject according to its UIType, both at run time and while editing schemes. When
 * enabled it subscribes ChangeColor to UISchemeManager.AdjustUIScheme, and it unsubscribes when
 * disabled or destroyed. In edit mode, Update keeps UpdateColorFromEditor registered once with
 * UISchemeEditorManager, whose per-frame event then pushes the edited colours. Both colour methods
 * paint the first matching component and, for UIElementBackground, also a Shadow effect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helper class to update all UI element colors
/// </summary>
[ExecuteInEditMode]
public class UISchemeElement : MonoBehaviour 
{
	public enum UIType
	{
		Background,
		UIElementBackground,
		UIElementShadow,
		TextGeneral,
		TextShadow,
		EmptyBlock,
		DisabledButton
	}

	public UIType uiType;

	private void OnEnable()
	{
		UISchemeManager.AdjustUIScheme += ChangeColor;
	}

	private void OnDestroy()
	{
		UISchemeManager.AdjustUIScheme -= ChangeColor;
	}

    private void OnDisable()
    {
        // Removing a handler that is not subscribed does nothing in C#, so running both OnDisable
        // and OnDestroy is harmless.
        UISchemeManager.AdjustUIScheme -= ChangeColor;
	}

    private void Update()
	{
		if(Application.isEditor && !Application.isPlaying)
		{
			bool hasAction = false;
			Delegate[] delegatesList = UISchemeEditorManager.GetInvocationList();

			if(delegatesList != null)
			{
				foreach(Delegate action in delegatesList)
				{
					// Delegates compare equal when target and method match, so a fresh delegate
					// for this instance's UpdateColorFromEditor finds an earlier registration.
					if(action == GetActionFromMethod(UpdateColorFromEditor))
					{
						hasAction = true;
						break;
					}
				}
			}

			if(!hasAction)
			{
				UISchemeEditorManager.AdjustUISchemeListener += UpdateColorFromEditor;
			}
		}
	}
	
	/// <summary>
	/// Called when editing the template
	/// </summary>
	/// <param name="editorManager">Editor manger which has all the saved elements</param>
	public void UpdateColorFromEditor(UISchemeEditorManager editorManager)
	{
		// Unity's overloaded == reports destroyed objects as null, so a destroyed element still in
		// the static event list does nothing.
		if(this == null)
			return;

		#region Background
		// Only the first match in the order SpriteRenderer, Image, Camera, Text is coloured. A
		// Camera gets its background colour.
		if(GetComponent<SpriteRenderer>())
		{
			// Update color.
			GetComponent<SpriteRenderer>().color = editorManager.GetColorForUIType(uiType);
		}
		else if(GetComponent<Image>())
		{
			// Update color.
			GetComponent<Image>().color = editorManager.GetColorForUIType(uiType);
		}
		else if(GetComponent<Camera>())
		{
			// Update Camera color.
			GetComponent<Camera>().backgroundColor = editorManager.GetColorForUIType(uiType);
		}
		else if(GetComponent<Text>())
		{
			// Update color.
			GetComponent<Text>().color = editorManager.GetColorForUIType(uiType);
		}
		#endregion

		#region UIElements
		// Is Background element type.
		if(uiType == UIType.UIElementBackground)
		{
			// Background panels also take the scheme's shadow colour for their Shadow effect.
			if(GetComponent<UnityEngine.UI.Shadow>())
			{
				// Update shadow color.
				GetComponent<UnityEngine.UI.Shadow>().effectColor = editorManager.GetColorForUIType(UIType.UIElementShadow);
			}
		}
		#endregion
	}

	/// <summary>
	/// Called when constantly tieing the scheme
	/// </summary>
	private void ChangeColor()
	{
		// Skips colouring when ServicesFramework has no scheme manager.
		if(ServicesFramework.GetInstance().GetUISchemeManager() == null)
		{
			return;
		}
		#region Background
		if(GetComponent<SpriteRenderer>())
		{
			// Update color.
			GetComponent<SpriteRenderer>().color = ServicesFramework.GetInstance().GetUISchemeManager().GetColorForUIType(uiType);
		}
		else if(GetComponent<Image>())
		{
			// Update color.
			GetComponent<Image>().color = ServicesFramework.GetInstance().GetUISchemeManager().GetColorForUIType(uiType);
		}
		else if(GetComponent<Camera>())
		{
			// Update Camera color.
			GetComponent<Camera>().backgroundColor = ServicesFramework.GetInstance().GetUISchemeManager().GetColorForUIType(uiType);
		}
		else if(GetComponent<Text>())
		{
			// Update color.
			GetComponent<Text>().color = ServicesFramework.GetInstance().GetUISchemeManager().GetColorForUIType(uiType);
		}
		#endregion

		#region UIElements
		// Is Background element type.
		if(uiType == UIType.UIElementBackground)
		{
			if(GetComponent<UnityEngine.UI.Shadow>())
			{
				// Update shadow color.
				GetComponent<UnityEngine.UI.Shadow>().effectColor = ServicesFramework.GetInstance().GetUISchemeManager().GetColorForUIType(UIType.UIElementShadow);
			}
		}
		#endregion
	}

	private Action<UISchemeEditorManager> GetActionFromMethod(Action<UISchemeEditorManager> value)
	{
		return value;
	}
}
