/*
 * Checks the menu and the first-start tutorial by running the game through Session and World.Play,
 * with player data written straight into the data folder where needed. ColorOf reads Colors.json
 * under World.Root, so the expected colour values and names come from that file, and GameTests
 * uses it as well.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The start, the menu and the tutorial, driven through the player.
/// </summary>
public class MenuAndTutorialTests
{
	internal static BlockColor ColorOf(int level)
	{
		// First throws when no entry has the level, so a level missing from Colors.json fails the
		// test at this point.
		ColorsCollection colors = UnityEngine.JsonUtility.FromJson<ColorsCollection>(File.ReadAllText(Path.Combine(World.Root, "Assets/Resources/Colors/Colors.json")));
		return colors.Colors.First(c => c.Level == level);
	}

	[Fact]
	public void MenuShowsBestLevelsAndTurnsItsPages()
	{
		string data = World.NewData(World.PastTutorial);
		// Classic (gameModeValue 0) is given a best of 12, and time trial (gameModeValue 3) a best
		// of 7.
		File.WriteAllText(Path.Combine(data, "PlayerData.gd"),
			"{\"classicGameSessionData\":{\"gameModeValue\":0,\"allTimeHighestLevel\":12},\"timeTrialGameSessionData\":{\"gameModeValue\":3,\"allTimeHighestLevel\":7}}");
		// screens[0] is the start. The three lefts go to Challenges, Time Trial, and Time Trial
		// again, since the last page turns no further; the right goes back to Challenges.
		string[] screens = World.Play(data, "swipe left;swipe left;swipe left;swipe right").Split("\n> ");

		Assert.Contains("== MenuScene", screens[0]);
		Assert.DoesNotContain("dialog: Preloader", screens[0]);
		Assert.Contains("TitleText: Classic [" + ColorOf(12).ColorValue + "]", screens[0]);
		Assert.Contains("ClassicText: 12 " + ColorOf(12).FullName, screens[0]);
		Assert.Contains("TitleText: Challenges", screens[1]);
		Assert.Contains("TitleText: Time Trial [" + ColorOf(7).ColorValue + "]", screens[2]);
		Assert.Contains("TimeTrialText: 7 " + ColorOf(7).FullName, screens[2]);
		Assert.Contains("TitleText: Time Trial", screens[3]);
		Assert.Contains("TitleText: Challenges", screens[4]);
	}

	[Fact]
	public void FirstStartRunsTheTutorialToASavedClassicGame()
	{
		string data = World.NewData();
		List<string> texts = new List<string>();
		using (Session s = new Session(data, null, "--seed", "3"))
		{
			// Up to 300 steps are played until classic mode is reached. Each tutorial text is
			// recorded once, in the order it is first seen.
			for (int i = 0; i < 300 && !s.Screen.Contains("mode CLASSIC"); i++)
			{
				Match text = Regex.Match(s.Screen, "TutorialText: (.*) \\[");
				if (text.Success && !texts.Contains(text.Groups[1].Value)) texts.Add(text.Groups[1].Value);
				// At the step that asks for a move, with at least 10 charge, row 3 is slid right
				// by one from cell 1,3; any other step calls Move.
				if (s.Screen.Contains("Move blocks around") && s.Status("charge") >= 10) s.Send("slide 1 3 right 1");
				else s.Move();
			}
			Assert.Contains("state PLAYING | mode CLASSIC", s.Screen);
		}
		Assert.Equal(new[] { "Tap to Fill with Color", "Tap on raised block to level up", "Achieve Level 6", "Move blocks around",
			"Fill charger by leveling up", "Have Fun" }, texts);
		// By the end, the classic game has been written to PlayerData.gd.
		Assert.Contains("\"blocksList\"", File.ReadAllText(Path.Combine(data, "PlayerData.gd")));

		// A second start on the same folder opens on the menu, with no tutorial.
		string again = World.Play(data, "screen");
		Assert.StartsWith("== MenuScene", again);
		Assert.DoesNotContain("TUTORIAL", again);
	}
}
