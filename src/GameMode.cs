/*
 * Enums for game modes, the goals a mode can set, and game-ending conditions.
 */
using UnityEngine;

public enum GameMode {
	CLASSIC			= 0,
	TUTORIAL		= 1,
	CHALLENGE		= 2,
	TIME_TRIAL		= 3
}

public enum GameGoal {
	SURVIVE			= 0,
	REACH_LEVEL		= 1,
	REACH_SCORE		= 2,
	REACH_BLOCKS_COUNT	= 3,
	SURVIVE_CHALLENGE		= 4
}

public enum GameOverCondition {
	BOARD_FULL		= 0,
	TIME_EXPIRED	= 1,
	OUT_OF_MOVES	= 2
}
