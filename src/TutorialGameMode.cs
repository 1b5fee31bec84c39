/*
 * Reports the tutorial mode's settings: a predefined pipeline over a random board, no slider
 * charge and a single default goal.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialGameMode : IGameModeData {
	public TutorialGameMode () {

	}

	#region INTERFACE VARIABLES
	public GameMode mode {
		get {
			return GameMode.TUTORIAL;
		}
	}
	
	public bool usePipeline {
		get {
			return true;
		}
	}
	
	public PipelineType pipelineType {
		get {
			return PipelineType.PREDEFINED;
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
			// The empty list means no game-over condition applies.
			return new List<GameOverCondition>(new GameOverCondition[0]);
		}
	}
	
	public List<GameGoal> gameGoalsList {
		get {
			return new List<GameGoal>(new GameGoal[1]);
		}
	}
	
	#endregion
}
