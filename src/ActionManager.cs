using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records what happens in a game and keeps the session's counters, the charger and their texts
/// up to date. Achievements follow through OnAction.
/// </summary>
public class ActionManager
{
	/// <summary>
	/// Raised for every action with its value (the levels gained for a level-up, else 0).
	/// </summary>
	public static event Action<ActionEnum, int> OnAction;

	protected static List<ActionEnum> actionsList = new List<ActionEnum>();

	public static void ClearActions()
	{
		actionsList = new List<ActionEnum>();
	}

	protected static void AddAction(ActionEnum action, int value = 0)
	{
		actionsList.Add(action);

		if (OnAction != null)
		{
			OnAction(action, value);
		}
	}

	public static void OnPreGame()
	{
		AddAction(ActionEnum.PREGAME_STARTED);
	}

	public static void OnGameStarted()
	{
		AddAction(ActionEnum.GAME_STARTED);
		UpdateTexts();
	}

	public static void OnGameOver()
	{
		// the finished game is saved cleared, keeping the best score and level
		StorageManager.SaveGame();
		AddAction(ActionEnum.GAME_OVER);
	}

	public static void OnBlockFill(bool initialLoad)
	{
		if (!initialLoad)
		{
			GameModel.gameSession.blocksPlaced++;
			// a fill ends the run of level-ups that makes a combo
			GameModel.gameSession.ResetCombo();
			UpdateTexts();
		}

		AddAction(ActionEnum.BLOCK_FILL);
	}

	public static void OnBlockLevelUp(int levelsGained)
	{
		GameSessionData session = GameModel.gameSession;

		session.leveledUpCount++;
		session.highestLevelUp = Mathf.Max(session.highestLevelUp, session.level);
		session.IncreaseCombo(1);
		// each level gained scores as much as the combo it is part of
		session.IncreaseScore(levelsGained * session.GetCombo());

		if (GameModel.gameModeData.mode == GameMode.TIME_TRIAL)
		{
			// a level-up adds a second for each level gained
			session.IncreaseTimeLeft(levelsGained);
		}

		SlideModel.chargeValue = Mathf.Min(SlideModel.GetMaxCharge(), SlideModel.chargeValue + levelsGained);
		UpdateTexts();

		AddAction(ActionEnum.BLOCK_LEVEL_UP, levelsGained);
	}

	public static void OnBlockErased(BlockData data)
	{
		AddAction(ActionEnum.BLOCK_ERASED);
	}

	public static void OnSlideStarted()
	{
		AddAction(ActionEnum.SLIDE_STARTED);
	}

	public static void OnSlideFinished()
	{
		GameModel.gameSession.slidesUsed++;
		SlideModel.chargeValue = Mathf.Max(0f, SlideModel.chargeValue - SlideModel.SLIDE_COST);
		UpdateTexts();

		AddAction(ActionEnum.SLIDE_FINISHED);
	}

	protected static void UpdateTexts()
	{
		ScoreTextController.GetInstance().UpdateScore();
		ComboTextController.GetInstance().UpdateCombo();
		TimeTrialTextController.GetInstance().UpdateText();
		SlideHolderUIController.GetInstance().UpdateCharger();
	}
}
