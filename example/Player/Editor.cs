// The host standing in for the engine's editor: runs the game's editor tools on the files under
// Assets/Resources of the working folder, then stops.
//   --edit-scheme ID FIELD=RRGGBB ...  the UI scheme editor: FIELD is one of its colours
//                                      (background, uiElementBackground, textGeneral, ...)
//   --save-colors                      the block colours list: load the colours and save them back
using System;
using System.Linq;
using System.Reflection;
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
			UISchemeEditorManager editor = new GameObject("UISchemeEditor").AddComponent<UISchemeEditorManager>();
			UISchemeCollection schemes = JsonUtility.FromJson<UISchemeCollection>(Resources.Load<TextAsset>(UISchemeManager.UISchemesJsonPath).text);
			editor.SetSchemesList(schemes);
			editor.UpdateScheme(schemes.UISchemes.Find(scheme => scheme.Id == args[at + 1]));
			foreach (string change in args.Skip(at + 2).TakeWhile(a => a.Contains('=')))
			{
				string[] parts = change.Split('=');
				typeof(UISchemeEditorManager).GetField(parts[0], BindingFlags.Instance | BindingFlags.Public).SetValue(editor, ColorsModel.HexToColor(parts[1]));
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
}
