/*
 * Drives the game's rule classes directly in this process. Each test first builds a scene or a
 * fresh data folder through World, then resets the static models it touches, because those models
 * keep their values from one test to the next. Block generation, currency, achievements, blocked
 * links, challenges, session actions, the pipeline and storage are checked by calling their
 * methods and asserting on the values and files they leave. Timed behaviour is checked by calling
 * a method, moving the host clock with Host.Advance or Host.Step, and then reading the live
 * objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngineHost;
using Xunit;

/// <summary>
/// The game's rules, through the game's own classes in the player's game scene.
/// </summary>
public class RulesTests
{
	[Fact]
	public void BlockGenerationKeepsItsLevelAndTypeRules()
	{
		// The order is scene, then mode, then session, then generator reset. The generation calls
		// below read their level from GameModel.gameSession, which exists only once ResetSession
		// has run.
		World.GameScene(World.NewData());
		GameModel.gameModeData = new ClassicGameMode();
		GameModel.ResetSession();
		BlockGenerationModel.Reset();

		GameModel.gameSession.level = 12;
		// With true as the argument, the block's level is expected to equal the session level
		// exactly, 12 here.
		Assert.Equal(12, BlockGenerationModel.GenerateRandomBlockData(true).level);

		GameModel.gameSession.level = 5;
		// The bounds are read once at level 5. The range check below treats max as exclusive, so
		// every block must fall between min and max - 1.
		int min = BlockGenerationModel.GetMinBlockLevel(), max = BlockGenerationModel.GetMaxBlockLevel();
		// 300 blocks in a row give the run rule and the presence of an obstacle many consecutive
		// draws to be checked on.
		List<BlockData> blocks = Enumerable.Range(0, 300).Select(i => BlockGenerationModel.GenerateRandomBlockData(false)).ToList();
		for (int i = 0; i < blocks.Count; i++)
		{
			Assert.InRange(blocks[i].level, min, max - 1);
			// From the third block on, a block may match one of its two predecessors but not both.
			// The message names the index that broke the rule.
			if (i > 1) Assert.False(blocks[i - 2].level == blocks[i].level && blocks[i - 1].level == blocks[i].level, "three alike in a row at " + i);
		}
		// Without the flag, only standard and obstacle types may appear, and at least one obstacle
		// must turn up among the 300.
		Assert.All(blocks, b => Assert.Contains(b.type, new[] { BlockType.STANDARD, BlockType.OBSTACLE }));
		Assert.Contains(blocks, b => b.type == BlockType.OBSTACLE);

		// An obstacle whose one free level is the level of the last two blocks still gets one.
		GameBoardController board = GameBoardController.GetInstance();
		// Empty cells are created and given two seconds of host time before row 1 is looked up and
		// filled.
		board.PopulateBoardWithEmptyBlocks();
		Host.Advance(2f);
		// Columns 1 to 4 of row 1 each get one obstacle, at levels 1 to 4.
		for (int level = 1; level <= 4; level++)
			board.GetBlockElementFromPosition(new Vector2(level, 1)).SetData(new BlockData { level = level, type = BlockType.OBSTACLE, position = new Vector2(level, 1) });
		// Generates until the last two levels are both 5. Starting from 0, 0 means at least two
		// draws are made. The loop has no bound, so it runs for as long as the generator takes to
		// produce two fives in a row.
		for (int last = 0, now = 0; last != 5 || now != 5; last = now, now = BlockGenerationModel.GenerateRandomBlockData(false).level) { }
		Assert.InRange(BlockGenerationModel.GenerateRandomBlockLevel(BlockType.OBSTACLE), 1, 4);

		// At level 40 the type generator is sampled 600 times, first without the flag and then
		// with it.
		GameModel.gameSession.level = 40;
		List<BlockType> types = Enumerable.Range(0, 600).Select(i => BlockGenerationModel.GenerateRandomBlockType(false)).ToList();
		Assert.Contains(BlockType.HEAVY, types);
		Assert.Contains(BlockType.BOMB, types);
		// With true as the argument, not one of the 600 types may be a bomb.
		Assert.DoesNotContain(BlockType.BOMB, Enumerable.Range(0, 600).Select(i => BlockGenerationModel.GenerateRandomBlockType(true)));
	}

	[Fact]
	public void CurrencyNeverGoesBelowZero()
	{
		// Sets a fresh folder as the persistent data path, so Init finds no earlier currency.
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", World.NewData());
		CurrencyManager currency = new CurrencyManager();
		currency.Init();
		currency.AddUnlockPoints(1);
		// Subtracting 3 from a balance of 1 must leave 0, not -2.
		currency.SubstractStartLevelUnlockPoints(3);
		Assert.Equal(0, currency.GetUnlockPoints());
	}

	[Fact]
	public void AchievementsUnlockAtTheirNumbers()
	{
		// Services brings up the services framework as well as the scene, and its currency manager
		// is read at the end.
		string data = World.NewData();
		World.Services(data);
		GameModel.gameModeData = new ClassicGameMode();
		GameModel.ResetSession();

		// The steps are a 5-block chain, three single level-ups, a max block level of 10, and one
		// more level-up. The ids reported for them are read back from Social.json in the data
		// folder.
		ActionManager.OnBlockLevelUp(5);
		for (int i = 0; i < 3; i++) ActionManager.OnBlockLevelUp(1);
		GameModel.gameSession.SetMaxBlockLevel(10);
		ActionManager.OnBlockLevelUp(1);

		string reported = File.ReadAllText(Path.Combine(data, "Social.json"));
		foreach (string id in new[] { GPGSIds.achievement_six_blocks_chain, GPGSIds.achievement_made_4_combos, GPGSIds.achievement_made_5_combos,
			GPGSIds.achievement_reach_level_10, GPGSIds.achievement_only_one_block_on_the_board })
			Assert.Contains(id, reported);
		// The next step of each reached achievement must not have been reported.
		foreach (string id in new[] { GPGSIds.achievement_seven_blocks_chain, GPGSIds.achievement_made_6_combos, GPGSIds.achievement_reach_level_20 })
			Assert.DoesNotContain(id, reported);
		// The expected unlock points are written as a sum of per-step terms, 31 in all.
		Assert.Equal(6 + 4 + 5 + 10 + 1 + 2 + 3, ServicesFramework.GetInstance().GetCurrencyManager().GetUnlockPoints());

		// A second notification within the hold keeps the panel up for its own hold.
		AchievementsNotificationController notification = AchievementsNotificationController.GetInstance();
		// After one second, the panel's height is recorded as the first notification's shown
		// position.
		Host.Advance(1f);
		float shown = notification.GetComponent<RectTransform>().localPosition.y;
		notification.ShowNotification(new BaseAchievement("second", "Second", 1, AchievementType.Combo, 7));
		// 1.5 s after the second notification arrives, the panel must still be at that height.
		Host.Advance(1.5f);
		Assert.Equal(shown, notification.GetComponent<RectTransform>().localPosition.y);
	}

	[Fact]
	public void BlockedLinksAreReadFromTheirFourDigits()
	{
		BlockData data = new BlockData();
		// The four digits are read as top, right, bottom, left. "1001" sets top and left, which is
		// two links.
		data.SetBlockedLinks("1001");
		BlockedLinksData links = data.GetBlockedLinksData();
		Assert.True(links.top && links.left);
		Assert.False(links.right || links.bottom);
		Assert.Equal(2, links.GetBlockedLinksCount());

		// The same digits arrive through JsonUtility from a blockedLinks field, and "0110" gives
		// right and bottom.
		BlockData loaded = JsonUtility.FromJson<BlockData>("{\"level\":3,\"blockedLinks\":\"0110\"}");
		Assert.True(loaded.GetBlockedLinksData().right && loaded.GetBlockedLinksData().bottom);
		Assert.False(loaded.GetBlockedLinksData().top);

		BlockData wrong = new BlockData();
		// A string shorter than four digits sets no link at all.
		wrong.SetBlockedLinks("11");
		Assert.Equal(0, wrong.GetBlockedLinksData().GetBlockedLinksCount());

		// A link switched off and on again within its fade stays shown.
		World.GameScene(World.NewData());
		// Instantiates a block element prefab and takes its first BlockedLinksGroupController,
		// inactive children included.
		BlockedLinksGroupController group = (GameObject.Instantiate(Resources.Load(PrefabsModel.BlockElement)) as GameObject).GetComponentsInChildren<BlockedLinksGroupController>(true)[0];
		// Top is switched on, off and on again with three frames after each change, then one
		// second passes before the check.
		foreach (bool top in new[] { true, false, true })
		{
			group.SetBlockActive(new BlockedLinksData { top = top });
			Host.Step(3);
		}
		Host.Advance(1f);
		Assert.True(group.topBlockLink.activeSelf);
	}

	[Fact]
	public void ChallengeBoardIsLaidOutRowByRow()
	{
		World.GameScene(World.NewData());
		// Challenges are read and must come out with indices 1, 2 and 3 in list order.
		ChallengesModel.ReadChallenges();
		Assert.Equal(new[] { 1, 2, 3 }, ChallengesModel.GetList().Select(c => c.index));

		ChallengeGameData challenge = ChallengesModel.GetList()[1];
		List<BlockData> board = challenge.GetGameboardBlocksList();
		// The second challenge's board holds 25 blocks in row order, with position as (column,
		// row). Index i is at column i % 5 + 1 and row i / 5 + 1, so index 5 is (1, 2) and index
		// 24 is (5, 5).
		Assert.Equal(25, board.Count);
		Assert.Equal(new Vector2(1, 1), board[0].position);
		Assert.Equal(new Vector2(1, 2), board[5].position);
		Assert.Equal(5, board[5].level);
		Assert.Equal(new Vector2(5, 5), board[24].position);
		Assert.True(board[24].GetBlockedLinksData().top && board[24].GetBlockedLinksData().left);
		Assert.True(challenge.GetPipelineBlocksList()[3].GetBlockedLinksData().right);
		Assert.Equal(GameGoal.REACH_SCORE, challenge.GetGameGoal());
		// The third challenge is the last, so it has no next one.
		Assert.Null(ChallengesModel.GetNextChallenge(ChallengesModel.GetList()[2]));
	}

	[Fact]
	public void ActionsKeepScoreComboChargeAndTime()
	{
		World.GameScene(World.NewData());
		GameModel.gameModeData = new ClassicGameMode();
		GameModel.ResetSession();
		// Slide is enabled and its charge reset, so the charge checks below start from a known
		// value.
		SlideModel.enableSlide = true;
		SlideModel.ResetCharge();

		ActionManager.OnBlockLevelUp(2);
		ActionManager.OnBlockLevelUp(1);
		// After level-ups of 2 and then 1, the score is expected as 2*1 + 1*2 = 4, the combo as 2
		// and the charge as 3, the sum of the two counts.
		Assert.Equal(2 * 1 + 1 * 2, GameModel.gameSession.score);
		Assert.Equal(2, GameModel.gameSession.GetCombo());
		Assert.Equal(2, GameModel.gameSession.leveledUpCount);
		Assert.Equal(3f, SlideModel.chargeValue);

		// A fill with true keeps the combo. A fill with false drops it to 0, and after both fills
		// one block is counted as placed.
		ActionManager.OnBlockFill(true);
		Assert.Equal(2, GameModel.gameSession.GetCombo());
		ActionManager.OnBlockFill(false);
		Assert.Equal(0, GameModel.gameSession.GetCombo());
		Assert.Equal(1, GameModel.gameSession.blocksPlaced);

		Assert.False(SlideModel.CanSlide());
		// A level-up of 40 must stop the charge exactly at GetMaxCharge.
		ActionManager.OnBlockLevelUp(40);
		Assert.Equal(SlideModel.GetMaxCharge(), SlideModel.chargeValue);
		Assert.True(SlideModel.CanSlide());
		ActionManager.OnSlideFinished();
		// A finished slide leaves 20. With slide disabled, a finished slide takes a charge of 5
		// down to 0.
		Assert.Equal(20f, SlideModel.chargeValue);
		Assert.Equal(1, GameModel.gameSession.slidesUsed);
		SlideModel.enableSlide = false;
		Assert.False(SlideModel.CanSlide());
		SlideModel.chargeValue = 5f;
		ActionManager.OnSlideFinished();
		Assert.Equal(0f, SlideModel.chargeValue);
		SlideModel.enableSlide = true;

		// Classic mode leaves the time at 15. After switching to time trial, a 3-block level-up
		// raises it to 18.
		Assert.Equal(15, GameModel.gameSession.timeLeft);
		GameModel.gameModeData = new TimeTrialGameMode();
		ActionManager.OnBlockLevelUp(3);
		Assert.Equal(18, GameModel.gameSession.timeLeft);
	}

	[Fact]
	public void PipelineHandsOutItsFrontAndRefills()
	{
		World.GameScene(World.NewData());
		GameModel.gameModeData = new ClassicGameMode();
		GameModel.ResetSession();
		// The state is set to loading saved data before the pipeline is filled from a list.
		GameStateManager.ChangeState(GameState.LOAD_GAME_DATA);

		// With random creation off, the pipeline hands out only what was loaded. Levels 1, 2 and 3
		// come out front first, and once the list is empty both the copy and the grab return null.
		PipeLineController.shouldCreateRandomBlocks = false;
		PipeLineController.LoadSavedData(new[] { 1, 2, 3 }.Select(level => new BlockData { level = level }).ToList());
		Assert.Equal(1, PipeLineController.GetCopyOfCurrentBlockData().level);
		Assert.Equal(1, PipeLineController.GrabCurrentBlockData(false).level);
		Assert.Equal(new[] { 2, 3 }, PipeLineController.GetDataList().Select(d => d.level));
		PipeLineController.GrabCurrentBlockData(false);
		PipeLineController.GrabCurrentBlockData(false);
		Assert.Null(PipeLineController.GetCopyOfCurrentBlockData());
		Assert.Null(PipeLineController.GrabCurrentBlockData(false));

		PipeLineController.shouldCreateRandomBlocks = true;
		// With random creation on, the front block has the session level. A grab moves the rest
		// forward while the list keeps its length.
		PipeLineController.CreateInitialElements();
		List<BlockData> before = PipeLineController.GetDataList();
		Assert.Equal(GameModel.gameSession.level, before[0].level);
		PipeLineController.GrabCurrentBlockData(false);
		List<BlockData> after = PipeLineController.GetDataList();
		Assert.Equal(before.Count, after.Count);
		Assert.Equal(before.Skip(1).Select(d => d.level), after.Take(before.Count - 1).Select(d => d.level));
	}

	/// <summary>
	/// Runs once per platform. On Android the save must exist as a file at GetFullPath, and on the
	/// desktop player it must not.
	/// </summary>
	[Theory]
	[InlineData("Android")]
	[InlineData("LinuxPlayer")]
	public void StorageSavesAndLoadsEachModesGame(string platform)
	{
		string data = World.NewData();
		World.GameScene(data, platform);
		// A new data folder has no classic save, so loading it reports false.
		Assert.False(StorageManager.LoadGameData(GameMode.CLASSIC));

		GameModel.ResetSession();
		GameModel.gameSession.SetScore(42);
		GameModel.gameSession.SetMaxBlockLevel(9);
		GameModel.gameSession.blocksList = new List<BlockData> { new BlockData { level = 9, position = new Vector2(2, 3) } };
		StorageManager.SaveGame(GameMode.CLASSIC);
		Assert.Equal(platform == "Android", File.Exists(StorageManager.GetFullPath()));

		GameModel.ResetSession();
		// After a reset, loading the classic save restores score 42, level 9 (set through
		// SetMaxBlockLevel), the block's position and the mode.
		Assert.True(StorageManager.LoadGameData(GameMode.CLASSIC));
		Assert.Equal(42, GameModel.gameSession.score);
		Assert.Equal(9, GameModel.gameSession.level);
		Assert.Equal(new Vector2(2, 3), GameModel.gameSession.blocksList[0].position);
		Assert.Equal(GameMode.CLASSIC, GameModel.gameSession.gameMode);
		Assert.Equal(42, StorageManager.GetGameData(GameMode.CLASSIC).score);

		// Loading time trial from the same save succeeds but gives an empty session.
		Assert.True(StorageManager.LoadGameData(GameMode.TIME_TRIAL));
		Assert.True(GameModel.gameSession.IsEmpty());
	}

	[Fact]
	public void StorageStartsOverFromAnUnreadableSave()
	{
		string data = World.NewData();
		World.GameScene(data);
		// Writes text that is not a save where the save lives. Reading it must still give a
		// classic session with no blocks.
		File.WriteAllText(StorageManager.GetFullPath(), "not a save");
		PlayerData player = StorageManager.ReadPlayerData();
		Assert.Equal(GameMode.CLASSIC, player.classicGameSessionData.gameMode);
		Assert.Empty(player.classicGameSessionData.blocksList);
	}
}
