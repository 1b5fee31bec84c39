/*
 * Generates the data for each new board block. A type is drawn against spawn chances that grow
 * with every standard block and drop to 0 when their type appears. A level is drawn from a range
 * built around a weighted average of the session level and the board. A standard block may also
 * get blocked links, drawn from a second set of growing chances. All state is static: the chance
 * counters, plus the last two generated blocks, which prevent a third equal level in a row.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockGenerationModel {

	public const int STARTING_LEVEL = 5;
	public const int STARTING_MIN_RANGE = 5;
	public const int STARTING_MAX_RANGE = 1;
	public const int MAXIMUM_MIN_RANGE = 8;
	public const int INITIAL_ELEMENTS_PERCENTAGE_TO_FILL = 50;
	public const int INITIAL_OBSTACLE_BLOCK_SPAWN_CHANCE = 75;
	public const int INITIAL_OBSTACLE_MAX_SPAWN_COUNT = 4;
	/// <summary>
	/// The session level is divided by this value, so every 18 levels widen the level spread by
	/// one. It is also the level that must be exceeded before blocks with one blocked link can
	/// spawn.
	/// </summary>
	public const int INCREMENTAL_DIFFICULTY = 18;

	public const int MIN_STRANDED_COUNT = 1;
	public const int MAX_STRANDED_COUNT = 4;
	public const float MIN_STRANDED_CHANCE = 30;
	public const float MAX_STRANDED_CHANCE = 70;

	public const int CHANCE_TO_SPAWN_STRANDED = 50;

	/// <summary>
	/// Keys are the number of blocked links, 1 to 3. Values are percent chances, all starting at 0.
	/// </summary>
	public static Dictionary<int, float> INITIAL_BLOCKED_LINK_CHANCES = new Dictionary<int, float>() {
		{1, 0},
		{2, 0},
		{3, 0},
	};

	public const float OBSTACLE_INITIAL_SPAWN_CHANCE = 0;
	public const float HEAVY_INITIAL_SPAWN_CHANCE = 0;
	public const float BOMB_INITIAL_SPAWN_CHANCE = 0;

	public static Dictionary<int, float> SPAWN_BLOCKED_LINK_CHANCES = new Dictionary<int, float>(INITIAL_BLOCKED_LINK_CHANCES);
	
	public static float SPAWN_OBSTACLE_PERCENT_CHANCE = 0;
	
	public static float SPAWN_HEAVY_PERCENT_CHANCE = 0;
	
	public static float SPAWN_BOMB_PERCENT_CHANCE = 0;

	public static int SPAWN_MINIMUM_TYPE_CHANCE = 10;
	public static int SPAWN_STANDARD_PERCENT_CHANCE = 100;
	public static int SPAWN_STANDARD_INITIAL_LOAD_PERCENT_CHANCE = 60;

	public static Dictionary<int, float> BLOCKED_LINKS_INCREASE_VALUE = new Dictionary<int, float>() {
		{1, 0.5f},
		{2, BOMB_SPAWN_INCREASE_VALUE},
		{3, 0.1f},
	};

	public const float OBSTACLE_SPAWN_INCREASE_VALUE = 1.3f;
	public const float HEAVY_SPAWN_INCREASE_VALUE = 0.5f;
	public const float BOMB_SPAWN_INCREASE_VALUE = 0.2f;

	/// <summary>
	/// The session level must be strictly above 18, 50 and 75 for blocks with one, two and three
	/// blocked links respectively.
	/// </summary>
	public static Dictionary<int, int> MINIMUM_LEVEL_FOR_BLOCKED_LINK = new Dictionary<int, int>() {
		{1, INCREMENTAL_DIFFICULTY},
		{2, 50},
		{3, INITIAL_OBSTACLE_BLOCK_SPAWN_CHANCE}
	};
	
	public const int MINIMUM_LEVEL_FOR_OBSTACLE = 1;
	public const int MINIMUM_LEVEL_FOR_HEAVY = 35;
	public const int MINIMUM_LEVEL_FOR_BOMB = 25;

	public static Dictionary<int, int> MAXIMUM_BLOCKS_FOR_BLOCKED_LINK = new Dictionary<int, int>() {
		{1, 3},
		{2, 2},
		{3, 1}
	};
	
	public const int MAXIMUM_OBSTACLE_COUNT_ON_BOARD = 5;
	public const int MAXIMUM_HEAVY_COUNT_ON_BOARD = 1;

	/// <summary>
	/// The last two generated blocks, compared by GenerateRandomBlockLevel to stop three equal
	/// levels in a row.
	/// </summary>
	protected static BlockData antePreviousBlockData = null;
	protected static BlockData previousBlockData = null;

	public BlockGenerationModel() {
		
	}

	/// <summary>
	/// Restores the chances only; the block history is kept.
	/// </summary>
	public static void Reset() {
		SPAWN_BLOCKED_LINK_CHANCES = new Dictionary<int, float>(INITIAL_BLOCKED_LINK_CHANCES);

		SPAWN_OBSTACLE_PERCENT_CHANCE = 0;
		SPAWN_HEAVY_PERCENT_CHANCE = 0;
		SPAWN_BOMB_PERCENT_CHANCE = 0;
	}

	public static BlockData GenerateRandomBlockData(bool firstElement, bool initialLoad = false) {
		BlockData newData = new BlockData();

		BlockType bType = GenerateRandomBlockType(initialLoad);
		// The first element takes the session level directly; every other block gets a rolled
		// level.
		int bLevel = GameModel.gameSession.level;

		if (firstElement == false) {
			bLevel = GenerateRandomBlockLevel(bType);
		}

		if (bType == BlockType.STANDARD) {
			// The roll is a whole number from 0 to 99 and walks through the buckets in order. With
			// chances 2, 0.4 and 0.1, a roll of 0 or 1 picks one link, 2 picks two links, and 3 or
			// more picks none. A count whose level minimum or board cap fails is skipped, but the
			// roll still drops past its bucket.
			float randomChance = Random.Range(0, 100);
			int chosenBlockLink = 0;
			for (int i = 1; i < 4; i++) {
				if (randomChance < SPAWN_BLOCKED_LINK_CHANCES[i] && GameModel.gameSession.level > MINIMUM_LEVEL_FOR_BLOCKED_LINK[i] && GameBoardController.GetInstance().GetBoardDataListByBlockedLinks(i).Count < MAXIMUM_BLOCKS_FOR_BLOCKED_LINK[i]) {
					chosenBlockLink = i;
					SPAWN_BLOCKED_LINK_CHANCES[i] = INITIAL_BLOCKED_LINK_CHANCES[i];
					break;
				}
				randomChance -= SPAWN_BLOCKED_LINK_CHANCES[i];
			}

			// A count of 0 blocks no side. Non-standard blocks never reach this code, so they keep
			// all their links open.
			newData.GetBlockedLinksData().GenerateBlockedLinks(chosenBlockLink);
			
			// Each count that was not chosen and whose level minimum is passed becomes more
			// likely: one link by 0.5, two by 0.2 and three by 0.1.
			for (int i = 1; i < 4; i++) {
				if (i != chosenBlockLink && GameModel.gameSession.level > MINIMUM_LEVEL_FOR_BLOCKED_LINK[i]) {
					SPAWN_BLOCKED_LINK_CHANCES[i] += BLOCKED_LINKS_INCREASE_VALUE[i];
				}
			}
		}

		newData.type = bType;
		newData.level = bLevel;

		// The history shifts by one, and on the first call both slots take copies of the new
		// block. The level was rolled before this step, so the repeat check compared it against
		// the two earlier blocks.
		if (previousBlockData != null) {
			antePreviousBlockData = previousBlockData.GetCopy();
		} else {
			antePreviousBlockData = newData.GetCopy();
		}
		previousBlockData = newData.GetCopy();

		return newData;
	}

	public static BlockType GenerateRandomBlockType(bool initialLoad) {
		BlockType newType = BlockType.STANDARD;

		// Random.Range with ints excludes its maximum, so rolls run from 10 to 99, or from 10 to
		// 59 during initial load.
		float randomChance = Random.Range(SPAWN_MINIMUM_TYPE_CHANCE, SPAWN_STANDARD_PERCENT_CHANCE);
		float initialMultiplyer = 1;

		if (initialLoad) {
			randomChance = Random.Range(SPAWN_MINIMUM_TYPE_CHANCE, SPAWN_STANDARD_INITIAL_LOAD_PERCENT_CHANCE);
			// During initial load, chances are multiplied by 25, or by 50 at starting level 5,
			// which makes special types more likely in the first fill.
			initialMultiplyer = 25f;

			if (GameModel.gameSession.level == STARTING_LEVEL) {
				initialMultiplyer = 50f;
			}
		}

		// An obstacle needs the roll to be below its chance times the multiplier, a session level
		// of at least 1, and fewer than 5 obstacles on the board. A hit resets its chance to 0.
		if (randomChance < (SPAWN_OBSTACLE_PERCENT_CHANCE 		* initialMultiplyer) && GameModel.gameSession.level >= MINIMUM_LEVEL_FOR_OBSTACLE && GameBoardController.GetInstance().GetBoardDataListByType(BlockType.OBSTACLE).Count < MAXIMUM_OBSTACLE_COUNT_ON_BOARD) {
			newType = BlockType.OBSTACLE;
			SPAWN_OBSTACLE_PERCENT_CHANCE = 0;
		} else {
			randomChance -= SPAWN_OBSTACLE_PERCENT_CHANCE;
		}
		// Heavy and bomb blocks are checked only if no earlier type matched and the remaining roll
		// is still positive. Heavy blocks need level 35 and no heavy block already on the board.
		// Bombs need level 25 and never spawn during initial load.
		if (newType == BlockType.STANDARD && randomChance > 0 && randomChance < (SPAWN_HEAVY_PERCENT_CHANCE 		* initialMultiplyer) && GameModel.gameSession.level >= MINIMUM_LEVEL_FOR_HEAVY && GameBoardController.GetInstance().GetBoardDataListByType(BlockType.HEAVY).Count < MAXIMUM_HEAVY_COUNT_ON_BOARD) {
			newType = BlockType.HEAVY;
			SPAWN_HEAVY_PERCENT_CHANCE = 0;
		} else {
			randomChance -= SPAWN_HEAVY_PERCENT_CHANCE;
		}
		if (newType == BlockType.STANDARD && randomChance > 0 && randomChance < (SPAWN_BOMB_PERCENT_CHANCE 	* initialMultiplyer) && GameModel.gameSession.level >= MINIMUM_LEVEL_FOR_BOMB && !initialLoad) {
			newType = BlockType.BOMB;
			SPAWN_BOMB_PERCENT_CHANCE = 0;
		} else {
			randomChance -= SPAWN_BOMB_PERCENT_CHANCE;
		}

		// Only a standard result raises the chances. At level 20, the obstacle chance grows by 1.3
		// + 20 × 0.07 = 2.7 per block and reaches 10.8 after four blocks, the first total that can
		// beat the lowest roll of 10 outside initial load.
		if (newType == BlockType.STANDARD) {
			float levelIncrementQuantifyer = GameModel.gameSession.level * 0.07f;
			float levelIncrementForHeavy = GameModel.gameSession.level * 0.02f;

			if (GameModel.gameSession.level >= MINIMUM_LEVEL_FOR_OBSTACLE && GameBoardController.GetInstance().GetBoardDataListByType(BlockType.OBSTACLE).Count < MAXIMUM_OBSTACLE_COUNT_ON_BOARD) {
				SPAWN_OBSTACLE_PERCENT_CHANCE += OBSTACLE_SPAWN_INCREASE_VALUE + levelIncrementQuantifyer;
			}
			if (GameModel.gameSession.level >= MINIMUM_LEVEL_FOR_HEAVY && GameBoardController.GetInstance().GetBoardDataListByType(BlockType.HEAVY).Count < MAXIMUM_HEAVY_COUNT_ON_BOARD) {
				SPAWN_HEAVY_PERCENT_CHANCE += HEAVY_SPAWN_INCREASE_VALUE + levelIncrementForHeavy;
			}
			if (GameModel.gameSession.level >= MINIMUM_LEVEL_FOR_BOMB) {
				SPAWN_BOMB_PERCENT_CHANCE += BOMB_SPAWN_INCREASE_VALUE;
			}
		}

		return newType;
	}

	public static int GenerateRandomBlockLevel(BlockType blockType = BlockType.STANDARD) {
		int level = -1;
		int minRange = GetMinBlockLevel();
		int maxRange = GetMaxBlockLevel();

		switch (blockType) {
			case BlockType.STANDARD:
				// Stranded candidates are board blocks with a non-zero level below the range
				// minimum whose element is PASSIVE. When there are any, a roll under 50 makes the
				// new block copy one of their levels.
				List<BlockData> boardData = GameBoardController.GetInstance().GetBoardDataList();
				List<BlockData> potentialLevels = new List<BlockData>();
				foreach(BlockData blockData in boardData) {
					if (blockData.level == 0) {
						continue;
					}

					if (blockData.level < minRange && GameBoardController.GetInstance().GetBlockElementFromPosition(blockData.position).state == BlockElementState.PASSIVE) {
						potentialLevels.Add(blockData);
					}
				}

				if (potentialLevels.Count >= 1) {
					int generateChance = Random.Range(0, 100);
					if (generateChance < CHANCE_TO_SPAWN_STRANDED) {
						level = potentialLevels[UnityEngine.Random.Range(0, potentialLevels.Count)].level;
					}
				}

				break;
			case BlockType.OBSTACLE:
				List<BlockData> obstacleBlocks = GameBoardController.GetInstance().GetBoardDataListByType(BlockType.OBSTACLE);
				List<int> obstacleLevels = new List<int>();
				bool hasFreeSpot = false;

				foreach (BlockData blockData in obstacleBlocks) {
					obstacleLevels.Add(blockData.level);
				}

				for (int i = minRange; i <= maxRange; i++) {
					if (obstacleLevels.Contains(i) == false) {
						hasFreeSpot = true;
						break;
					}
				}

				// A rolled level that an obstacle already holds is drawn again recursively, unless
				// the number of obstacles equals the span maxRange - minRange.
				if (hasFreeSpot) {
					level = Random.Range(minRange, maxRange);

					int maxSpots = maxRange - minRange;

					if (obstacleLevels.Contains(level) && maxSpots != obstacleLevels.Count) {
						level = GenerateRandomBlockLevel(blockType);
					}
				}

				break;
		}

		if (level == -1) {
			// The int Random.Range excludes maxRange, so a range of 27 to 34 gives levels from 27
			// to 33.
			level = Random.Range(minRange, maxRange);
		}

		// MAX 2 SIMILAR IN A ROW
		if ((previousBlockData != null && level == previousBlockData.level) && (antePreviousBlockData != null && level == antePreviousBlockData.level)) {
			// drawn again from the whole range: an obstacle's one free level may be the repeated one
			return GenerateRandomBlockLevel();
		}

		return level;
	}

	/// <summary>
	/// Example: with session level 36 and a distinct board average of 30, the average is (72 + 30)
	/// / 3 = 34, the spread is 5 + 36 / 18 = 7, and the result is 27. The spread is capped at 8 and
	/// at average - 1, so a positive average gives a result of at least 1.
	/// </summary>
	public static int GetMinBlockLevel() {
		int currentLevel = GameModel.gameSession.level;
		int minRange = 0;

		int averageLevel = GetAverageLevel();

		if (averageLevel == 0) {
			averageLevel = currentLevel;
		}

		minRange = STARTING_MIN_RANGE + (currentLevel / INCREMENTAL_DIFFICULTY);
		
		if (minRange > MAXIMUM_MIN_RANGE) {
			minRange = MAXIMUM_MIN_RANGE;
		}

		if (minRange > averageLevel - 1) {
			minRange = averageLevel - 1;
		}
		
		int newMinRange = averageLevel - minRange;
		return newMinRange;
	}
	
	/// <summary>
	/// Keeps the top of the range at least 5 above the minimum. At session level 5 with a board
	/// average of 0, the average is 5 and the minimum is 1, so the maximum becomes 6 and rolls fall
	/// from 1 to 5.
	/// </summary>
	public static int GetMaxBlockLevel() {
		int averageLevel = GetAverageLevel();
		int minRange     = GetMinBlockLevel();

		if (averageLevel == 0) {
			averageLevel = STARTING_MIN_RANGE;
		}

		if (averageLevel < minRange + STARTING_MIN_RANGE) {
			averageLevel = minRange + STARTING_MIN_RANGE;
		}

		int maxRange = averageLevel;
		return maxRange;
	}

	/// <summary>
	/// Counts the session level twice and the board's distinct average once, using integer
	/// division. A board average of 0 is replaced by the session level.
	/// </summary>
	public static int GetAverageLevel() {
		int boardAverage = GameBoardController.GetInstance().GetAverageLevelDistinct();

		if (boardAverage == 0) {
			boardAverage = GameModel.gameSession.level;
		}

		return ((GameModel.gameSession.level * 2) + boardAverage) / 3;
	}
}
