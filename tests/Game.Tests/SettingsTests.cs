/*
 * Checks settings and platform behaviour in two ways. Some tests run the player through World.Play
 * or a Session and read its printed screens and button lines. Others build a scene in this process
 * and inspect live objects and Time after stepping the host. Colours are compared as hex strings
 * from ColorsModel.ColorToHex, so a scheme's colour can be matched against what an Image shows.
 * The editor tools run on a copy of the resource JSON files, so the repository's own files serve
 * as the reference for what changed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngineHost;
using Xunit;

/// <summary>
/// The network, sharing and links, settings and schemes, input, slow motion and
/// the editor tools.
/// </summary>
public class SettingsTests
{
	/// <summary>
	/// The network-bound buttons as they appear, unmarked, in the buttons line while online.
	/// </summary>
	const string Network = "LeaderboardButton RateButton FacebookButton TwitterButton SoundButton";

	/// <summary>
	/// Returns the first line starting with "buttons:". First throws if the screen has no such
	/// line.
	/// </summary>
	static string Buttons(string screen)
	{
		return screen.Split('\n').First(l => l.StartsWith("buttons:"));
	}

	[Fact]
	public void NetworkButtonsFollowTheConnection()
	{
		// Screens 1 and 2 answer offline and online on the menu. Screens 5 and 6 do the same in
		// the select level dialog, where the ads button is marked off with a different colour from
		// the shop button.
		string[] screens = World.Play(World.NewData(World.PastTutorial), "offline;online;press ClassicButton;wait 3;offline;online").Split("\n> ");
		Assert.Contains(Network, Buttons(screens[0]));
		Assert.Contains("LeaderboardButton(off 555555) RateButton(off 555555) FacebookButton(off 555555) TwitterButton(off 555555) SoundButton", Buttons(screens[1]));
		Assert.Contains(Network, Buttons(screens[2]));
		Assert.Contains("SelectLevelShopButton(off 555555) SelectLevelAdsButton(off CCCCCC)", Buttons(screens[5]));
		Assert.Contains("SelectLevelShopButton SelectLevelAdsButton", Buttons(screens[6]));

		// Started with --offline, the player must show the leaderboard button off on its first
		// screen.
		Assert.Contains("LeaderboardButton(off", World.Play(World.NewData(World.PastTutorial), "screen", null, "--offline").Split("\n> ")[0]);

		// Back online, a button shows its own colour again, not the grey it had while disabled.
		World.MenuScene(World.NewData(World.PastTutorial));
		// Afterwards the rate button must carry the same colour as the sound button, which the
		// offline screen leaves unmarked.
		Reconnect();
		Assert.Equal(ColourOf("SoundButton"), ColourOf("RateButton"));
		Host.LoadScene("GameScene");
		Host.Advance(3f);
		Reconnect();
		// In the game scene, the shop and ads buttons must return to the current scheme's empty
		// block colour.
		string empty = ServicesFramework.GetInstance().GetUISchemeManager().currentScheme.EmptyBlockColorHex;
		Assert.Equal(empty, ColourOf("SelectLevelShopButton"));
		Assert.Equal(empty, ColourOf("SelectLevelAdsButton"));
	}

	/// <summary>
	/// Goes online, offline and online again, with one host frame after each change.
	/// </summary>
	static void Reconnect()
	{
		foreach (bool online in new[] { true, false, true })
		{
			Host.SetOnline(online);
			Host.Step();
		}
	}

	static string ColourOf(string name)
	{
		// First throws if no live object has that name. The colour is read from the object's Image
		// component.
		return ColorsModel.ColorToHex(Host.LiveObjects().First(g => g.name == name).GetComponent<UnityEngine.UI.Image>().color);
	}

	[Fact]
	public void ShareRateAndLinksOpenTheirAddresses()
	{
		string[] screens = World.Play(World.NewData(World.PastTutorial),
			"press FacebookButton;press TwitterButton;press RateButton;swipe right;press CreditsButton;press StoreButton;offline;press RateButton").Split("\n> ");
		Assert.Contains("[open] https://www.facebook.com/sharer/sharer.php?quote=", screens[1]);
		Assert.Contains("[open] https://twitter.com/intent/tweet?text=", screens[2]);
		Assert.Contains("[open] market://details?id=", screens[3]);
		Assert.Contains("[open] https://www.facebook.com/", screens[5]);
		Assert.Contains("[open] https://play.google.com/store/apps/details?id=", screens[6]);
		Assert.StartsWith("press RateButton\n! RateButton is disabled", screens[8]);
	}

	[Fact]
	public void SoundAndBatterySaverAreKeptAcrossStarts()
	{
		string data = World.NewData(World.PastTutorial);
		string[] screens = World.Play(data, "press SoundButton;press BatterySaverButton;press ClassicButton;wait 3;press SelectLevelPlayButton;wait 5;tap 1 1;tap 2 1;tap 3 1").Split("\n> ");
		// Screen 9, after the third tap, shows sound off, frame rate 30 and one sound played. A
		// new run on the same data keeps both settings with no sound played, and pressing both
		// buttons again brings back sound and 60.
		Assert.Contains("sound off | frame rate 30 | sounds played 1 ", screens[9]);
		Assert.Contains("sound off | frame rate 30 | sounds played 0 ", World.Play(data, "screen"));
		Assert.Contains("sound on | frame rate 60 ", World.Play(data, "press SoundButton;press BatterySaverButton").Split("\n> ")[2]);
	}

	[Fact]
	public void SchemeColoursTheElementsAndFollowsAChange()
	{
		World.MenuScene(World.NewData(World.PastTutorial));
		// The menu camera is checked first. The game scene's empty block colour is read after one
		// frame.
		Assert.Equal("1E1E1E", ColorsModel.ColorToHex(Camera.main.backgroundColor));
		Host.LoadScene("GameScene");
		Host.Step();
		Assert.Equal("333333", BlockResourcesController.GetInstance().GetDefaultGraphics().empty_block_color);

		GameObject background = Host.LiveObjects().First(g => g.name == "Background");
		// The background is switched off and on before the scheme change. The camera, the empty
		// block colour and the Background image must all take the light scheme's colours
		// afterwards.
		background.SetActive(false);
		background.SetActive(true);
		ServicesFramework.GetInstance().GetUISchemeManager().SetUIScheme(UISchemeType.LightScheme);
		Assert.Equal("F2F2F2", ColorsModel.ColorToHex(Camera.main.backgroundColor));
		Assert.Equal("DDDDDD", BlockResourcesController.GetInstance().GetDefaultGraphics().empty_block_color);
		Assert.Equal("F2F2F2", ColourOf("Background"));
	}

	[Fact]
	public void MouseDrivesTheSameGameOnDesktop()
	{
		using (Session s = new Session(World.NewData(World.PastTutorial), "LinuxPlayer", "--seed", "7"))
		{
			s.StartGame("ClassicButton");
			// The test allows at most 40 moves to score and 80 more to reach a charge of 10, which
			// the slide below is expected to take away.
			for (int i = 0; i < 40 && s.Status("score") == 0; i++) s.Move();
			Assert.True(s.Status("score") > 0);
			for (int i = 0; i < 80 && s.Status("charge") < 10; i++) s.Move();
			int charge = s.Status("charge");
			Session.Block?[,] before = s.Board();
			s.Send("slide 3 1 right 1");
			Assert.Equal(charge - 10, s.Status("charge"));
			// Sliding row 1 right by one puts the old column (c + 3) % 5 + 1 into column c, that
			// is column c - 1, wrapping from 1 back to 5. For c = 1 this gives (1 + 3) % 5 + 1 =
			// 5.
			for (int c = 1; c <= 5; c++) Assert.Equal(before[(c + 3) % 5 + 1, 1]?.Level, s.Board()[c, 1]?.Level);
		}
	}

	[Fact]
	public void SlowMotionMovesTheTimeScale()
	{
		World.GameScene(World.NewData());
		// Slow mode takes effect after one frame, with a time scale of 0.1 and a fixed step of
		// 0.002.
		TimeFabric.ModifyTime(TimeFabric.SLOWMODE);
		Host.Step();
		Assert.Equal(0.1f, Time.timeScale, 3);
		Assert.Equal(0.002f, Time.fixedDeltaTime, 4);

		// Back to normal over 0.5 s. After three frames the scale lies strictly between slow and
		// normal, and after two seconds it is 1.
		TimeFabric.ModifyTime(TimeFabric.NORMAL, 0.5f);
		Host.Step(3);
		Assert.InRange(Time.timeScale, 0.1001f, 0.999f);
		Host.Advance(2f);
		Assert.Equal(1f, Time.timeScale, 3);

		// Slow mode after a 1 s delay, over 0.5 s. At 0.5 s nothing has changed, at 1.1 s the
		// scale is in between, and at 2.1 s it is 0.1.
		TimeFabric.ModifyTimeAfter(TimeFabric.SLOWMODE, 1f, 0.5f);
		Host.Advance(0.5f);
		Assert.Equal(1f, Time.timeScale, 3);
		Host.Advance(0.6f);
		Assert.InRange(Time.timeScale, 0.1001f, 0.999f);
		Host.Advance(1f);
		Assert.Equal(0.1f, Time.timeScale, 3);

		// From a stop, normal time comes back over the duration.
		TimeFabric.ModifyTime(TimeFabric.STOP);
		// STOP brings the scale to 0 within one frame.
		Host.Step();
		Assert.Equal(0f, Time.timeScale, 3);
		TimeFabric.ModifyTime(TimeFabric.NORMAL, 0.5f);
		Host.Advance(2f);
		Assert.Equal(1f, Time.timeScale, 3);
	}

	[Fact]
	public void EditorToolsSaveSchemesAndColours()
	{
		string folder = World.NewData();
		// Every JSON file under Assets/Resources is copied into the temporary folder at its path
		// relative to the root. The tools run there and so edit only the copies.
		string resources = Path.Combine(World.Root, "Assets", "Resources");
		foreach (string file in Directory.GetFiles(resources, "*.json", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(folder, Path.GetRelativePath(World.Root, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		// A colour that is not six hex digits is refused with a '!' line and exit code 2.
		using (Process refused = World.StartIn(folder, folder, null, "--edit-scheme", "LightScheme", "textGeneral=zz"))
		{
			Assert.StartsWith("! textGeneral=zz: the colour is RRGGBB", refused.StandardOutput.ReadToEnd());
			refused.WaitForExit();
			Assert.Equal(2, refused.ExitCode);
		}
		// A valid scheme edit and a colour save must each print "saved ".
		foreach (string[] args in new[] { new[] { "--edit-scheme", "LightScheme", "textGeneral=123456" }, new[] { "--save-colors" } })
			using (Process editor = World.StartIn(folder, folder, null, args))
			{
				Assert.StartsWith("saved ", editor.StandardOutput.ReadToEnd());
				editor.WaitForExit();
			}

		string schemes = "Assets/Resources/UISchemes/UISchemes.json";
		string[] before = File.ReadAllLines(Path.Combine(World.Root, schemes)), after = File.ReadAllLines(Path.Combine(folder, schemes));
		// The new text colour must be the only changed line in the copied schemes, with the line
		// count unchanged. The colour save must leave Colors.json with the same text as the
		// original.
		Assert.Equal(new[] { "            \"TextGeneralColorHex\": \"123456\"," }, after.Except(before));
		Assert.Equal(before.Length, after.Length);
		Assert.Equal(File.ReadAllText(Path.Combine(resources, "Colors/Colors.json")), File.ReadAllText(Path.Combine(folder, "Assets/Resources/Colors/Colors.json")));
	}

	[Fact]
	public void TwoFingerTapIsDispatchedAsAGesture()
	{
		World.GameScene(World.NewData());
		// After one frame, two fingers 50 apart begin together and end together, one frame each.
		// The listener must be called exactly once.
		Host.Step();
		int taps = 0;
		UserInputManager.AddListener(TouchInput.DOUBLE_FINGER_TAP, data => taps++);
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
		{
			Host.SetTouches(new Touch { fingerId = 0, phase = phase }, new Touch { fingerId = 1, phase = phase, position = new Vector2(50, 0) });
			Host.Step();
		}
		Host.SetTouches();
		Assert.Equal(1, taps);
	}
}
