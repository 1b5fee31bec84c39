/*
 * Read-only description of a game mode: pipeline use, board source, slider charge, goals and
 * ending conditions.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IGameModeData {
	GameMode mode {get;}
	bool usePipeline {get;}
	PipelineType pipelineType {get;}
	BoardType boardType {get;}
	int sliderChargeValue {get;}
	List<GameGoal> gameGoalsList {get;}
	List<GameOverCondition> gameOverConditions {get;}
}
