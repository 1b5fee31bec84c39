/*
 * Reports the time-trial mode's settings through IGameModeData: random pipeline and board, no
 * slider charge, and a game that ends when the board fills or time runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeTrialGameMode : IGameModeData {
	public TimeTrialGameMode () {
	}

	#region INTERFACE VARIABLES
	public GameMode mode {
		get {
			return GameMode.TIME_TRIAL;
		}
	}
	
	public bool usePipeline {
		get {
			return true;
		}
	}
	
	public PipelineType pipelineType {
		get {
			return PipelineType.RANDOM;
		}
	}
	
	public BoardType boardType {
		get {
			return BoardType.RANDOM;
		}
	}
	
	public int sliderChargeValue {
		get {
			return 0;
		}
	}
	
	public List<GameOverCondition> gameOverConditions {
		get {
			return new List<GameOverCondition>(new GameOverCondition[2] {
				GameOverCondition.BOARD_FULL,
				GameOverCondition.TIME_EXPIRED
			});
		}
	}
	
	public List<GameGoal> gameGoalsList {
		get {
			// The single goal is the enum's default zero value, since the array is left unfilled.
			return new List<GameGoal>(new GameGoal[1]);
		}
	}
	
	#endregion
}
