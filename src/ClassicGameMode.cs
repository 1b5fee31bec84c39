/*
 * Reports the classic mode's settings through IGameModeData: random pipeline and board, no slider
 * charge, and new single-element condition and goal lists on each read.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClassicGameMode : IGameModeData {
	public ClassicGameMode () {
	}

	#region INTERFACE VARIABLES
	public GameMode mode {
		get {
			return GameMode.CLASSIC;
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
			// The one element is the enum's default zero value, since the array is left unfilled.
			return new List<GameOverCondition>(new GameOverCondition[1]);
		}
	}
	
	public List<GameGoal> gameGoalsList {
		get {
			return new List<GameGoal>(new GameGoal[1]);
		}
	}

	#endregion
}
