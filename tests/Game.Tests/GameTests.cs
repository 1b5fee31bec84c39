/*
 * Plays whole games two ways: through a Session, which takes text commands (press, tap, slide,
 * swipe, wait, screen) and returns the screen as text, and through World.Play, which runs a
 * semicolon-separated script and returns every screen joined by "\n> ". Each test starts from a
 * data folder made by World.NewData with the given preferences; the saved-game tests use SavedGame
 * to write PlayerData.gd into that folder before the run starts. Assertions read the screen text
 * directly or through Row, Board, Pipeline and Status. Splitting a World.Play result on "\n> "
 * puts the starting screen at index 0 and the screen after the n-th command at index n, and the
 * tests index screens by that count.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Classic, continue, pause, time trial and challenges, driven through the player.
/// </summary>
public class GameTests
{
	// A saved classic game, as an earlier run would have left it.
	static string SavedGame(string prefs, int level, float charge, BlockData[] board, params BlockData[] pipeline)
	{
		// The session is written into the new folder as PlayerData.gd in indented JSON, inside an
		// otherwise default PlayerData.
		string data = World.NewData(prefs);
		GameSessionData session = new GameSessionData(GameMode.CLASSIC);
		session.level = level;
		// The best is set equal to the current level, so the saved data never holds a best below
		// the level being played.
		session.allTimeHighestLevel = level;
		session.slideCharge = charge;
		session.blocksList = board.ToList();
		session.pipelineList = pipeline.ToList();
		PlayerData player = new PlayerData();
		player.classicGameSessionData = session;
		File.WriteAllText(Path.Combine(data, "PlayerData.gd"), JsonUtility.ToJson(player, true));
		return data;
	}

	static BlockData Block(int level, BlockType type, int column = 0, int row = 0)
	{
		// Column and row go into position as x and y. Pipeline blocks in these tests leave both at
		// the default 0, 0.
		return new BlockData { level = level, type = type, position = new Vector2(column, row) };
	}

	static string Row(string screen, int row)
	{
		string[] lines = screen.Split('\n');
		// Row 1 is the line just after the first line starting with "board:", row 2 is the line
		// after that, and so on. The line is trimmed and each run of spaces is cut to one, so a
		// padded line such as "4O   .   ." compares as "4O . .".
		return Regex.Replace(lines[System.Array.FindIndex(lines, l => l.StartsWith("board:")) + row].Trim(), " +", " ");
	}

	[Fact]
	public void ClassicGameIsPlayedToItsGameOverAndRestarted()
	{
		using (Session s = new Session(World.NewData(World.PastTutorial), null, "--seed", "1"))
		{
			s.Send("press ClassicButton");
			Assert.Contains("dialog: SelectLevelDialog", s.Send("wait 3"));
			s.Send("press SelectLevelPlayButton");
			s.Send("wait 5");
			// With the seed fixed at 1, the first game opens with 12 of the 25 cells filled.
			Assert.Equal(12, s.Board().Cast<Session.Block?>().Count(b => b != null));

			// The front of the pipeline is read before the tap, because the tapped cell is
			// expected to take this level.
			int front = s.Pipeline()[0].Level;
			(int c, int r) empty = Enumerable.Range(0, 25).Select(i => (i % 5 + 1, i / 5 + 1)).First(p => s.Board()[p.Item1, p.Item2] == null);
			// empty is the first free cell, read row by row from the top left. Index i runs from 0
			// to 24 and maps to column i % 5 + 1 and row i / 5 + 1, so i = 7 is cell 3,2.
			s.Send("tap " + empty.c + " " + empty.r);
			Assert.Equal(front, s.Board()[empty.c, empty.r]?.Level);
			// With no charge, the slide leaves the charge at 0/30; in the other tests a slide
			// takes 10 charge.
			Assert.Contains("charge 0/30", s.Send("slide 1 1 right 1"));
			// Columns run from 1 to 5, so column 6 is refused with a line starting with "!".
			Assert.Contains("! cell 6,1 is off the board", s.Send("tap 6 1"));
			s.Send("screen");

			// Two full games are played. The second is started from the game-over dialog's restart
			// button, which leads back to level selection first.
			for (int game = 0; game < 2; game++)
			{
				if (game == 1)
				{
					Assert.Contains("dialog: SelectLevelDialog", s.Send("press GameOverRestartButton") + s.Send("wait 3"));
					s.Send("press SelectLevelPlayButton");
					s.Send("wait 5");
				}
				int currency = 0, score = 0;
				// At most 600 steps are played per game, and the loop stops as soon as the
				// game-over dialog is on screen.
				for (int i = 0; i < 600 && !s.Screen.Contains("dialog: GameOverDialog"); i++)
				{
					// Score and currency are taken only in the PLAYING or PRE_GAME_OVER state.
					// After the loop they therefore hold the last values before the dialog
					// appeared.
					if (s.Screen.Contains("state PLAYING") || s.Screen.Contains("state PRE_GAME_OVER"))
					{
						currency = s.Currency();
						score = s.Status("score");
					}
					// When the board is full (no " . " on screen) and the charge is at least 10,
					// the test slides down by 1 from cell (i % 5 + 1, 1), cycling through the
					// columns. Otherwise Session.Move is called.
					if (s.Screen.Contains("state PLAYING") && !s.Screen.Contains(" . ") && s.Status("charge") >= 10) s.Send("slide " + (i % 5 + 1) + " 1 down 1");
					else s.Move();
				}
				// The dialog shows the level reached. Five seconds later the currency must have
				// grown by half of that level, rounded down, so level 9 adds 4.
				string level = Regex.Match(s.Screen, "GameOverLevel: (\\d+)").Groups[1].Value;
				Assert.Contains("GameOverScore: Score " + score + " ", s.Screen);
				Assert.Contains("currency " + (currency + int.Parse(level) / 2) + " ", s.Send("wait 5"));
			}
			// After the restart leads to level selection, that dialog's menu button returns to the
			// menu scene.
			Assert.Contains("dialog: SelectLevelDialog", s.Send("press GameOverRestartButton") + s.Send("wait 3"));
			s.Send("press SelectLevelMenuButton");
			Assert.Contains("== MenuScene", s.Send("wait 3"));
		}
	}

	[Fact]
	public void SelectLevelChargesForDearerMilestones()
	{
		// A saved classic game at level 25 with an empty board and no charge. No currency file is
		// written yet, and the screens show 0 currency.
		string data = SavedGame(World.PastTutorial, 25, 0, new BlockData[0]);
		string[] screens = World.Play(data, "press ClassicButton;wait 3;press NextMilestoneButton;press SelectLevelPlayButton").Split("\n> ");
		// screens[3] follows the first NextMilestoneButton press, where the next milestone costs
		// 20. With 0 currency, pressing play at screens[4] leaves the selection dialog open.
		Assert.Contains("LevelCost: 20", screens[3]);
		Assert.Contains("dialog: SelectLevelDialog", screens[4]);
		Assert.Contains("currency 0 ", screens[4]);

		// The currency file is written with BinaryFormatter and holds 45 unlock points.
		using (FileStream file = File.Create(Path.Combine(data, "Crnc.gd")))
			new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file,
				new CurrencyData { UnlockPoints = 45, DateLastReward = System.DateTime.Now, DateLastAdWatch = System.DateTime.Now });
		// Three milestone presses reach level 20 (screens[5]). After play and the wait, screens[7]
		// shows that level at charge 10/30 and the 45 points down to 5, so this milestone cost 40.
		screens = World.Play(data, "press ClassicButton;wait 3;press NextMilestoneButton;press NextMilestoneButton;press NextMilestoneButton;press SelectLevelPlayButton;wait 5").Split("\n> ");
		Assert.Contains("SelectLevelBlockLevel: 20", screens[5]);
		Assert.Contains("level 20 ", screens[7]);
		Assert.Contains("charge 10/30", screens[7]);
		Assert.Contains("currency 5 ", screens[7]);
	}

	[Fact]
	public void ObstacleHeavyAndBombBlocksActAsTheirCodeSays()
	{
		// The saved game is at level 7 with charge 30. The board has a level-4 obstacle at 1,1,
		// level-2 standard blocks at 2,2 and 2,4, and a level-7 heavy block at 3,3. The pipeline
		// holds 4, 7, a level-3 bomb and 1, in that order.
		string data = SavedGame("{\"Tutorial Started\": 1, \"BLOCK TYPE REVEAL - STANDARD\": 1}", 7, 30,
			new[] { Block(4, BlockType.OBSTACLE, 1, 1), Block(2, BlockType.STANDARD, 2, 2), Block(7, BlockType.HEAVY, 3, 3), Block(2, BlockType.STANDARD, 2, 4) },
			Block(4, BlockType.STANDARD), Block(7, BlockType.STANDARD), Block(3, BlockType.BOMB), Block(1, BlockType.STANDARD));
		using (Session s = new Session(data))
		{
			s.Send("press ClassicButton");
			// A cell reads as its level followed by a type letter, so 4O is the level-4 obstacle.
			Assert.Equal("4O . . . .", Row(s.Send("wait 5"), 1));
			// The slide along row 3 leaves the heavy block where it was and takes no charge, which
			// stays at 30/30.
			Assert.Equal(". . 7H . .", Row(s.Send("slide 1 3 right 1"), 3));
			Assert.Contains("charge 30/30", s.Screen);

			// Tapping with the same front level turns first the obstacle and then the heavy block
			// into standard blocks of that level.
			Assert.Equal("4S . . . .", Row(s.Send("tap 1 1"), 1));
			Assert.Equal(". . 7S . .", Row(s.Send("tap 3 3"), 3));
			// With the bomb now at the front, the block-type dialog comes up while the state stays
			// PLAYING, and its back button closes it.
			Assert.Contains("BlockTypeName: Bomb", s.Screen);
			Assert.Contains("state PLAYING", s.Screen);
			Assert.DoesNotContain("dialog: BlockTypeDialog", s.Send("press BlockTypeBackButton"));

			// The bomb is placed at 2,3. The rows then expect it and the occupied cells above,
			// below and to its right (2,2, 2,4 and 3,3) all to read 3S*, while the empty cell 1,3
			// stays empty.
			s.Send("tap 2 3");
			Assert.Equal(". 3S* . . .", Row(s.Screen, 2));
			Assert.Equal(". 3S* 3S* . .", Row(s.Screen, 3));
			Assert.Equal(". 3S* . . .", Row(s.Screen, 4));
			// This time the slide along row 3 moves both blocks one cell to the right and costs 10
			// charge.
			Assert.Equal(". . 3S* 3S* .", Row(s.Send("slide 1 3 right 1"), 3));
			Assert.Contains("charge 20/30", s.Screen);
			// The dialog does not come back on a later tap.
			Assert.DoesNotContain("BlockTypeDialog", s.Send("tap 5 5"));
		}
	}

	[Fact]
	public void SavedGameContinuesOnTheNextStart()
	{
		string data = World.NewData(World.PastTutorial);
		string before;
		using (Session s = new Session(data, null, "--seed", "4"))
		{
			s.StartGame("ClassicButton");
			for (int i = 0; i < 12; i++) s.Move();
			// The last screen after twelve moves with seed 4 is kept for comparison.
			before = s.Send("wait 1");
		}
		// A second run on the same folder opens classic mode, and its last screen is compared with
		// the kept one.
		string after = World.Play(data, "press ClassicButton;wait 5").Split("\n> ").Last();
		// Part takes the text from "board:" up to, but not including, the newline before
		// "currency". The board and everything after it up to that point must match.
		string Part(string screen) => screen.Substring(screen.IndexOf("board:"), screen.IndexOf("\ncurrency") - screen.IndexOf("board:"));
		Assert.Equal(Part(before), Part(after));
		Assert.Contains("state PLAYING | mode CLASSIC", after);
	}

	[Fact]
	public void PauseStopsInputAndTime()
	{
		using (Session s = new Session(World.NewData(World.PastTutorial), null, "--seed", "5"))
		{
			s.StartGame("TimeTrialButton", 2);
			(int c, int r) empty = Enumerable.Range(0, 25).Select(i => (i % 5 + 1, i / 5 + 1)).First(p => s.Board()[p.Item1, p.Item2] == null);
			// The free cell is found before pausing, the same way as in the classic test.
			s.Send("press PauseButton");
			int time = s.Status("time");
			// While paused, the tap leaves the cell empty and the timer holds, even across a
			// 3-second wait.
			s.Send("tap " + empty.c + " " + empty.r);
			Assert.Null(s.Board()[empty.c, empty.r]);
			Assert.Equal(time, s.Status("time"));
			Assert.Contains("state PAUSE", s.Send("wait 3"));
			Assert.Equal(time, s.Status("time"));

			// Pressing pause again resumes play: the same tap now fills the cell, and the time
			// drops below the paused value.
			s.Send("press PauseButton");
			s.Send("tap " + empty.c + " " + empty.r);
			Assert.NotNull(s.Board()[empty.c, empty.r]);
			Assert.True(s.Status("time") < time);
		}
	}

	[Fact]
	public void TimeTrialEndsAtZeroAndShowsItsBest()
	{
		string data = World.NewData(World.PastTutorial);
		using (Session s = new Session(data, null, "--seed", "6"))
		{
			// Two swipes left turn the menu to the time-trial page.
			s.Send("swipe left");
			s.Send("swipe left");
			s.Send("press TimeTrialButton");
			s.Send("wait 3");
			// The time shows 15 right after play is pressed.
			Assert.Contains("| time 15", s.Send("press SelectLevelPlayButton"));
			s.Send("wait 5");
			// Up to 100 moves are made, stopping once the state is PRE_GAME_OVER or GAME_OVER; by
			// then the timer reads 0.
			for (int i = 0; i < 100 && !s.Screen.Contains("state PRE_GAME_OVER") && !s.Screen.Contains("state GAME_OVER"); i++) s.Move();
			Assert.Contains("TimeTrialText: 0 ", s.Screen);
			Assert.Contains("dialog: GameOverDialog", s.Send("wait 3"));
			// best holds the level number and the words after it, up to the bracket. The number
			// must be above 5.
			string best = Regex.Match(s.Screen, "GameOverLevel: (\\d+ [A-Za-z ]+) \\[").Groups[1].Value;
			Assert.True(int.Parse(best.Split(' ')[0]) > 5);
			s.Send("wait 5");
			s.Send("press GameOverMenuButton");
			s.Send("wait 3");
			s.Send("swipe left");
			// Back on the menu, the time-trial page now shows that best.
			Assert.Contains("TimeTrialText: " + best, s.Send("swipe left"));
		}
	}

	[Fact]
	public void ChallengeIsFinishedRewardedAndUnlocksTheNext()
	{
		string data = World.NewData("{\"Tutorial Started\": 1, \"BLOCK TYPE REVEAL - STANDARD\": 1}");
		// In the screens, index 1 is the challenges page, 3 the game after its wait, 4 the screen
		// after the first tap, 6 the screen after the 6-second wait, and 8 the next challenge.
		string[] screens = World.Play(data, "swipe left;press ChallengesButton;wait 4;tap 3 1;tap 1 1;wait 6;press NextChallengeButton;wait 4").Split("\n> ");
		// The bracket in the title holds the colour of level 1, read from Colors.json by ColorOf.
		Assert.Contains("TitleText: Challenges [" + MenuAndTutorialTests.ColorOf(1).ColorValue + "]", screens[1]);
		// Runs of spaces are cut to one so the goal text can be matched with single spaces.
		Assert.Contains("ChallengesGoalText: ACHIEVE 7", Regex.Replace(screens[1], " +", " "));
		Assert.Equal("5 6 1 2", string.Join(" ", Regex.Matches(screens[1], "PreviewLevelText: (\\d+)").Select(m => m.Groups[1].Value)));
		Assert.Contains("ChallengeGoalText: ACHIEVE 7", Regex.Replace(screens[3], " +", " "));
		// A single tap at 3,1 is expected to leave three level-5 cells in row 1.
		Assert.Equal("5S* 5S* 5S* . .", Row(screens[4], 1));
		Assert.Contains("dialog: ChallengeFinishedDialog", screens[6]);
		// Finishing brings the currency to 13, and the reward holder shows the same 13.
		Assert.Contains("currency 13 ", screens[6]);
		Assert.Contains("ChallengeRewardHolderCurrency: 13 ", screens[6]);
		Assert.Contains("ChallengeGoalText: Reach 4 points", screens[8]);
		// The next challenge starts with charge 10/30.
		Assert.Contains("charge 10/30", screens[8]);
	}

	[Fact]
	public void ChallengeFailsReplaysAndEndsWithoutANext()
	{
		// With the saved active challenge set to 1, this run's taps end in the failed dialog at
		// screens[9] with currency 3. Its restart button brings back the starting row at
		// screens[11].
		string prefs = "{\"Tutorial Started\": 1, \"BLOCK TYPE REVEAL - STANDARD\": 1, \"Challenge ACTIVE\": 1}";
		string[] screens = World.Play(World.NewData(prefs), "swipe left;press ChallengesButton;wait 4;tap 2 1;tap 5 5;tap 5 3;tap 1 5;tap 3 5;wait 6;press FailedRestartButton;wait 4").Split("\n> ");
		Assert.Contains("dialog: ChallengeFailedDialog", screens[9]);
		Assert.Contains("currency 3 ", screens[9]);
		Assert.Equal("5S* 5S* . . .", Row(screens[11], 1));

		// With the active challenge set to 3, the challenge is finished twice: first left through
		// its restart button, then through its menu button.
		string done = World.NewData(prefs.Replace("\"Challenge ACTIVE\": 1", "\"Challenge ACTIVE\": 3"));
		screens = World.Play(done, "swipe left;press ChallengesButton;wait 4;tap 2 2;tap 4 4;tap 2 4;tap 4 2;wait 6;press FinishedRestartButton;wait 4;tap 2 2;tap 4 4;tap 2 4;tap 4 2;wait 6;press FinishedMenuButton;wait 4;swipe left;press ChallengesButton;wait 4").Split("\n> ");
		// There is no next challenge: its button is off after the first finish, with currency at
		// 20.
		Assert.Contains("NextChallengeButton(off", screens[8]);
		Assert.Contains("currency 20 ", screens[8]);
		Assert.Contains("dialog: ChallengeFinishedDialog", screens[15]);
		// Finishing the challenge again leaves the currency at 20, with 20 shown in the reward
		// holder.
		Assert.Contains("currency 20 ", screens[15]);
		Assert.Contains("ChallengeRewardHolderCurrency: 20 ", screens[15]);
		// Back on the challenges page the same goal is shown, and starting it puts 1S and 3S at
		// the two ends of row 1.
		Assert.Contains("ChallengesGoalText: Leave 8 blocks", screens[18]);
		Assert.Contains("mode CHALLENGE", screens[20]);
		Assert.Equal("1S . . . 3S", Row(screens[20], 1));
	}
}
