// The host standing in for the engine's editor: runs the game's editor tools on the files under
// Assets/Resources of the working folder, then stops.
//   --edit-scheme ID FIELD=RRGGBB ...  the UI scheme editor: FIELD is one of its colours
//                                      (background, uiElementBackground, textGeneral, ...)
//   --save-colors                      the block colours list: load the colours and save them back
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngineHost;

static class Editor
{
	public static int Run(string[] args)
	{
		Host.RegisterScene("Editor", () => { });
		Host.LoadScene("Editor");

		int at = Array.IndexOf(args, "--edit-scheme");
		if (at >= 0)
		{
			UISchemeCollection schemes = JsonUtility.FromJson<UISchemeCollection>(Resources.Load<TextAsset>(UISchemeManager.UISchemesJsonPath).text);
			UIScheme scheme = at + 1 < args.Length ? schemes.UISchemes.Find(s => s.Id == args[at + 1]) : null;
			if (scheme == null)
				return Refuse("usage: --edit-scheme ID FIELD=RRGGBB ... (ID: " + string.Join(", ", schemes.UISchemes.Select(s => s.Id)) + ")");
			UISchemeEditorManager editor = new GameObject("UISchemeEditor").AddComponent<UISchemeEditorManager>();
			editor.SetSchemesList(schemes);
			editor.UpdateScheme(scheme);
			foreach (string change in args.Skip(at + 2).TakeWhile(a => a.Contains('=')))
			{
				string[] parts = change.Split('=');
				FieldInfo field = typeof(UISchemeEditorManager).GetField(parts[0], BindingFlags.Instance | BindingFlags.Public);
				if (field == null || field.FieldType != typeof(Color))
					return Refuse("no colour " + parts[0] + " (background, uiElementBackground, uiElementShadow, textGeneral, textShadow, emptyBlockColor, disabledButtonColor)");
				if (!Regex.IsMatch(parts[1], "^[0-9A-Fa-f]{6}$"))
					return Refuse(parts[0] + "=" + parts[1] + ": the colour is RRGGBB, six hex digits");
				field.SetValue(editor, ColorsModel.HexToColor(parts[1]));
			}
			editor.SaveScheme();
			Console.WriteLine("saved " + UISchemeManager.UISchemesJsonPathEditor);
		}
		if (args.Contains("--save-colors"))
		{
			BlockColorsListController list = new GameObject("BlockColorsList").AddComponent<BlockColorsListController>();
			list.rows = 10;
			list.columns = 10;
			GameObject template = new GameObject("BlockColorObject");
			template.SetActive(false);
			template.transform.SetParent(list.transform);
			BlockColorObjectController item = template.AddComponent<BlockColorObjectController>();
			item.blockImage = template.AddComponent<SpriteRenderer>();
			item.levelText = template.AddComponent<TextMesh>();
			list.blockColorObject = template;
			list.LoadColors();
			list.SaveColors();
			Console.WriteLine("saved " + list.objectsList.Count + " colours to " + ColorsModel.EditorColorsListPath);
		}
		return 0;
	}

	static int Refuse(string message)
	{
		Console.WriteLine("! " + message);
		return 2;
	}
}
