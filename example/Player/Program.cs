// The host's part: registers the scenes and the block prefab, loads the menu, runs the frames,
// turns typed commands into touches, mouse events and button clicks, and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngineHost;

public static class Program
{
	const float Settle = 1f;
	static HttpListener responder;
	static int exceptionsShown;

	public static int Main(string[] args)
	{
		bool online = !args.Contains("--offline");
		int seedAt = Array.IndexOf(args, "--seed");
		if (seedAt >= 0)
		{
			if (seedAt + 1 >= args.Length || !int.TryParse(args[seedAt + 1], out int seed))
			{
				Console.Error.WriteLine("usage: --seed N (a whole number)");
				return 2;
			}
			UnityEngine.Random.InitState(seed);
		}

		NativeLibrary.SetDllImportResolver(typeof(MarketingButtonLinkController).Assembly, (name, assembly, path) =>
			name == "__Internal" ? NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "libopenwindow.so")) : IntPtr.Zero);

		if (args.Contains("--edit-scheme") || args.Contains("--save-colors")) return Editor.Run(args);

		Host.RegisterScene(SceneEnum.MenuScene.ToString(), Scenes.Menu);
		Host.RegisterScene(SceneEnum.MenuSceneHTML5.ToString(), Scenes.Menu);
		Host.RegisterScene(SceneEnum.GameScene.ToString(), Scenes.Game);
		Host.RegisterScene(SceneEnum.GameSceneHTML5.ToString(), Scenes.Game);
		Host.RegisterPrefab(PrefabsModel.BlockElement, Scenes.BlockElement);

		if (online) StartResponder();
		Host.LoadScene((Application.platform == RuntimePlatform.WebGLPlayer ? SceneEnum.MenuSceneHTML5 : SceneEnum.MenuScene).ToString());
		Host.Advance(5f);
		Print();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "quit") break;
			Console.WriteLine("> " + line.Trim());
			string error = Run(words);
			if (error != null) Console.WriteLine("! " + error);
			else Print();
		}
		StopResponder();
		return 0;
	}

	static string Run(string[] w)
	{
		switch (w[0])
		{
			case "wait":
				if (w.Length != 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0)
					return "usage: wait SECONDS";
				Host.Advance(seconds);
				return null;
			case "press":
				return w.Length == 2 ? Press(w[1]) : "usage: press NAME";
			case "tap":
				if (w.Length != 3) return "usage: tap COLUMN ROW";
				return Cell(w[1], w[2], out Vector3 at) ?? Drag(at, at, 0);
			case "slide":
				return Slide(w);
			case "swipe":
				return w.Length == 2 && (w[1] == "left" || w[1] == "right") ? Swipe(w[1] == "left" ? -1 : 1) : "usage: swipe left|right";
			case "online":
				StartResponder();
				Host.SetOnline(true);
				Host.Advance(Settle);
				return null;
			case "offline":
				StopResponder();
				Host.SetOnline(false);
				Host.Advance(Settle);
				return null;
			case "screen":
				return null;
			default:
				return "unknown command '" + w[0] + "' (wait, press, tap, slide, swipe, online, offline, screen, quit)";
		}
	}

	// ---- input ----

	static string Cell(string column, string row, out Vector3 screenPoint)
	{
		screenPoint = Vector3.zero;
		GameBoardController board = GameBoardController.GetInstance();
		if (board == null) return "there is no board on the screen";
		if (!int.TryParse(column, out int c) || !int.TryParse(row, out int r) || c < 1 || r < 1 || c > board.columns || r > board.rows)
			return "cell " + column + "," + row + " is off the board (columns 1-" + board.columns + ", rows 1-" + board.rows + ")";
		BlockElementController block = board.GetBlockElementFromPosition(new Vector2(c, r));
		if (block == null) return "the board is not laid out yet";
		screenPoint = Camera.main.WorldToScreenPoint(block.transform.position);
		return null;
	}

	static string Slide(string[] w)
	{
		string[] directions = { "left", "right", "up", "down" };
		if (w.Length != 5 || !directions.Contains(w[3]) || !int.TryParse(w[4], out int cells) || cells < 1)
			return "usage: slide COLUMN ROW left|right|up|down CELLS";
		string error = Cell(w[1], w[2], out Vector3 from);
		if (error != null) return error;
		int column = int.Parse(w[1]);
		Cell((column == 1 ? 2 : column - 1).ToString(), w[2], out Vector3 side);
		float cellSize = Math.Abs(from.x - side.x);
		Vector3 step = w[3] == "left" ? new Vector3(-cellSize, 0) : w[3] == "right" ? new Vector3(cellSize, 0)
			: w[3] == "up" ? new Vector3(0, cellSize) : new Vector3(0, -cellSize);
		return Drag(from, from + step * (cells + 0.25f), cells);
	}

	// Touch down, hold, move in quarter cells over several frames, lift; then let the game settle.
	static string Drag(Vector3 from, Vector3 to, int cells)
	{
		bool touch = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		int moves = cells * 4 + 1;
		Vector3 last = from;
		Feed(touch, from, from, TouchPhase.Began, true);
		if (cells > 0)
		{
			for (int i = 0; i < 8; i++) Feed(touch, from, from, TouchPhase.Stationary, true);
			for (int i = 1; i <= moves; i++)
			{
				Vector3 next = Vector3.Lerp(from, to, (float)i / moves);
				Feed(touch, next, last, TouchPhase.Moved, true);
				last = next;
			}
		}
		Feed(touch, to, last, TouchPhase.Ended, false);
		Host.SetTouches();
		Host.Advance(Settle);
		return null;
	}

	static void Feed(bool touch, Vector3 at, Vector3 before, TouchPhase phase, bool held)
	{
		if (touch)
			Host.SetTouches(new Touch { fingerId = 0, position = at, rawPosition = at, deltaPosition = at - before, phase = phase, tapCount = 1, deltaTime = 1f / 60f });
		else
			Host.SetMouse(at, held);
		Host.Step();
	}

	static string Swipe(int direction)
	{
		ScrollSnap scroll = ScrollSnap.instance;
		if (scroll == null || !scroll.isActiveAndEnabled) return "there are no pages to swipe";
		Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Vector2 end = start + new Vector2(direction * Screen.width * 0.4f, 0);
		scroll.OnBeginDrag(new PointerEventData { position = start, pressPosition = start });
		scroll.OnDrag(new PointerEventData { position = end, pressPosition = start, delta = end - start });
		scroll.OnEndDrag(new PointerEventData { position = end, pressPosition = start });
		Host.Advance(Settle);
		return null;
	}

	static string Press(string name)
	{
		GameObject target = Host.LiveObjects().FirstOrDefault(g => g.name == name && g.GetComponent<Button>() != null && Visible(g))
			?? Host.LiveObjects().FirstOrDefault(g => g.name == name && g.GetComponent<Button>() != null);
		if (target == null) return "there is no button named " + name;
		if (!Visible(target)) return name + " is hidden";
		Button button = target.GetComponent<Button>();
		if (!button.interactable) return name + " is disabled";
		Trigger(target, EventTriggerType.PointerDown);
		button.onClick.Invoke();
		Trigger(target, EventTriggerType.PointerUp);
		Host.Advance(Settle);
		return null;
	}

	static void Trigger(GameObject target, EventTriggerType type)
	{
		EventTrigger trigger = target.GetComponent<EventTrigger>();
		if (trigger == null) return;
		foreach (EventTrigger.Entry entry in trigger.triggers.Where(e => e.eventID == type).ToList())
			entry.callback.Invoke(new PointerEventData());
	}

	// ---- the screen ----

	// Shown: active, not scaled away, not in a closed dialog and, for the UI, inside the screen.
	static bool Visible(GameObject go)
	{
		if (!go.activeInHierarchy) return false;
		if (go.transform is RectTransform && (Math.Abs(go.transform.position.x) > 540 || Math.Abs(go.transform.position.y) > 960)) return false;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.localScale.x == 0 || t.localScale.y == 0) return false;
			AnimatingDialogController dialog = t.GetComponent<AnimatingDialogController>();
			if (dialog != null && !Open(dialog)) return false;
		}
		return true;
	}

	static bool Open(AnimatingDialogController dialog)
	{
		return dialog.GetComponent<RectTransform>().anchorMin.y < 0.5f;
	}

	static string Plain(string text) { return Regex.Replace(text ?? "", "<[^>]*>", "").Replace("\n", " "); }

	static void Print()
	{
		StringBuilder s = new StringBuilder();
		GameSessionData session = GameModel.gameSession;
		s.AppendLine("== " + string.Join(" + ", Host.LoadedScenes()) + " | state " + GameStateManager.currentState + " | mode " + GameModel.gameModeData.mode);
		foreach (AnimatingDialogController dialog in Host.LiveObjects().Select(g => g.GetComponent<AnimatingDialogController>()).Where(d => d != null && d.gameObject.activeInHierarchy && Open(d)))
			s.AppendLine("dialog: " + dialog.name);
		foreach (GameObject preloader in Host.LiveObjects().Where(g => g.name.EndsWith("Preloader") && Visible(g)))
			s.AppendLine("dialog: " + preloader.name);
		foreach (Text text in Host.LiveObjects().Select(g => g.GetComponent<Text>()).Where(t => t != null && t.text != "" && Visible(t.gameObject)))
			s.AppendLine("  " + text.name + ": " + Plain(text.text) + " [" + ColorsModel.ColorToHex(text.color) + "]");
		List<string> buttons = Host.LiveObjects().Where(g => g.GetComponent<Button>() != null && Visible(g))
			.Select(g => g.name + (g.GetComponent<Button>().interactable ? "" : "(off " + ColorsModel.ColorToHex(g.GetComponent<Image>().color) + ")")).ToList();
		s.AppendLine("buttons: " + string.Join(" ", buttons));

		GameBoardController board = GameBoardController.GetInstance();
		if (board != null && board.transform.localScale.x > 0 && board.GetBlockElementFromPosition(new Vector2(1, 1)) != null)
		{
			s.AppendLine("board:");
			for (int r = 1; r <= board.rows; r++)
			{
				s.Append("  ");
				for (int c = 1; c <= board.columns; c++)
				{
					BlockElementController block = board.GetBlockElementFromPosition(new Vector2(c, r));
					s.Append((block == null ? "?" : Cell(block.GetData(), block.state)).PadRight(9));
				}
				s.AppendLine();
			}
			s.AppendLine("pipeline: " + string.Join(" ", PipeLineController.GetDataList().Select(d => Cell(d, BlockElementState.PASSIVE))));
			s.AppendLine("score " + session.score + " | level " + session.level + " | combo " + session.currentCombo + " | charge "
				+ SlideModel.chargeValue + "/" + SlideModel.GetMaxCharge() + " | time " + session.timeLeft);
		}
		foreach (Exception e in Host.exceptions.Skip(exceptionsShown)) s.AppendLine("error in the game: " + e.GetType().Name + ": " + e.Message);
		exceptionsShown = Host.exceptions.Count;
		CurrencyManager currency = ServicesFramework.GetInstance()?.GetCurrencyManager();
		s.AppendLine("currency " + (currency == null ? "-" : currency.GetUnlockPoints().ToString()) + " | sound " + (SoundModel.soundEnabled ? "on" : "off")
			+ " | frame rate " + Application.targetFrameRate + " | sounds played " + Host.SoundsPlayed + " | background " + ColorsModel.ColorToHex(Camera.main.backgroundColor));
		Console.Write(s.ToString());
		Console.Out.Flush();
	}

	// Level, a letter for the type, '*' for a risen (active) block, then the blocked sides.
	static string Cell(BlockData data, BlockElementState state)
	{
		if (data.level == 0) return ".";
		BlockedLinksData links = data.GetBlockedLinksData();
		string blocked = (links.top ? "t" : "") + (links.right ? "r" : "") + (links.bottom ? "b" : "") + (links.left ? "l" : "");
		return data.level + data.type.ToString().Substring(0, 1) + (state == BlockElementState.ACTIVE ? "*" : "") + (blocked == "" ? "" : "/" + blocked);
	}

	// ---- the device's network: a tiny local responder on UNITY_WWW_BASE ----

	static void StartResponder()
	{
		if (responder != null) return;
		string baseUrl = Environment.GetEnvironmentVariable("UNITY_WWW_BASE");
		if (string.IsNullOrEmpty(baseUrl)) baseUrl = "http://127.0.0.1:8787";
		responder = new HttpListener();
		responder.Prefixes.Add(baseUrl.TrimEnd('/') + "/");
		try
		{
			responder.Start();
			responder.BeginGetContext(Answer, responder);
		}
		catch (HttpListenerException e)
		{
			Console.WriteLine("note: cannot answer on " + baseUrl + " (" + e.Message + "): the device stays offline");
			responder = null;
		}
	}

	static void Answer(IAsyncResult result)
	{
		HttpListener listener = (HttpListener)result.AsyncState;
		try
		{
			HttpListenerContext context = listener.EndGetContext(result);
			byte[] body = Encoding.UTF8.GetBytes("ok");
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
			listener.BeginGetContext(Answer, listener);
		}
		catch (Exception) { }
	}

	static void StopResponder()
	{
		if (responder == null) return;
		responder.Close();
		responder = null;
	}
}
