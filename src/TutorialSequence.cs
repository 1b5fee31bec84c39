/*
 * Drives a six-step tutorial that gates the game behind short instructions. StartTutorial shows
 * the board and pipeline, then enters step 1. After that, callers invoke CheckStepRequirements,
 * which tests the current step's goal against shared game state and advances one step when it is
 * met. Each advance pauses the game and runs ChangeStepCoroutine to set up that step, show its
 * message and resume play. The last step instead reveals the score text, switches the session to
 * classic mode and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialSequence : MonoBehaviour {

	/// <summary>
	/// Starts at 0 before the tutorial begins. Steps 1 to 6 index stepsMessages as currentStep - 1.
	/// </summary>
	private int currentStep;

	private List<string> stepsMessages = new List<string>() 
	{
		"Tap to Fill with Color", 
		"Tap on raised block to level up", 
		"Achieve Level 6", 
		"Move blocks around", 
		"Fill charger by leveling up",
		"Have Fun"
	};

	/// <summary>
	/// Levels given to the 24 standard blocks handed to the pipeline when step 1 starts.
	/// </summary>
	private List<int> initialPipelineBlocksList = new List<int>()
	{
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		2,
		2,
		2,
		1,
		1,
		1,
		2,
		2,
		2,
		2,
		1,
		1,
	};

	protected TutorialTextController tutorialText;

	private static TutorialSequence instance;

	protected void Awake()
	{
		instance = this;

		tutorialText = TutorialTextController.GetInstance();
	}

	public void StartTutorial()
	{
		tutorialText.EnableText();
		tutorialText.ClearText();

		TutorialModel.tutorialStarted = true;

		StartCoroutine(StartTutorialCoroutine());
	}

	/// <summary>
	/// The waits are staggered so the board's show animation, the empty-block fill and the
	/// pipeline's show play one after another. The fill is awaited in full because it is yielded as
	/// a nested coroutine.
	/// </summary>
	private IEnumerator StartTutorialCoroutine()
	{
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.4f);

		GameBoardController.GetInstance().Show();

		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.4f);

		yield return StartCoroutine(GameBoardController.GetInstance().PopulateBoardWithEmptyBlocksCoroutine());

		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);

		PipeLineController.GetInstance().Show();

		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.3f);

		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.4f);

		ChangeStep(1);
	}

	/// <summary>
	/// Only the current step is checked, so at most one step advances per call. For example,
	/// reaching level 6 while on step 2 only moves to step 3, and step 4 follows on a later call.
	/// </summary>
	public void CheckStepRequirements()
	{
		var canLevelUp = GameBoardController.GetInstance().CheckIfCanLevelUpBlock();

		switch (currentStep)
		{
			case 1:
				if(canLevelUp)
				{
					ChangeStep(2);
				}
				break;

			case 2:
				if(GameModel.gameSession.leveledUpCount >= 1)
				{
					ChangeStep(3);
				}
				break;

			case 3:
				if(GameModel.gameSession.level >= 6)
				{
					ChangeStep(4);
				}
				break;

			case 4:
				// Step 4 ends when the full charge granted at its start has been spent to zero, or
				// after three slides.
				if(SlideModel.chargeValue == 0 || GameModel.gameSession.slidesUsed == 3)
				{
					ChangeStep(5);
				}
				break;

			case 5:
				// Step 5 ends once the charger is at least half full. For example, with a maximum
				// of 10 it needs a charge of 5 or more.
				if(SlideModel.chargeValue >= SlideModel.GetMaxCharge() / 2f)
				{
					ChangeStep(6);
				}
				break;
		}
	}

	private void ChangeStep(int newStep)
	{
		GameStateManager.ChangeState(GameState.PAUSE);
		
		currentStep = newStep;
		
		// The coroutine is started by name so that this string-based StopCoroutine can cancel an
		// earlier step that is still running.
		StopCoroutine("ChangeStepCoroutine");
		
		StartCoroutine("ChangeStepCoroutine");
	}

	/// <summary>
	/// Tints the slide holder, the restart, leaderboards and pause buttons, the combo text and the
	/// tutorial text with the colour of the highest-level block. A GameManager must be on the same
	/// GameObject.
	/// </summary>
	public void UpdateColor()
	{
		BlockColor blockColor = GameModel.gameSession.GetHighestLevelBlock().GetBlockColor();
		
		SlideHolderUIController.GetInstance().UpdateColor(blockColor.GetUnityColor());
		
		GetComponent<GameManager>().RestartButton.GetComponent<ButtonColorTransitionController>().UpdateColor(blockColor.GetUnityColor(), AnimationsDurationsModel.BLOCK_CREATE);
		
		GetComponent<GameManager>().LeaderboardsButton.GetComponent<ButtonColorTransitionController>().UpdateColor(blockColor.GetUnityColor(), AnimationsDurationsModel.BLOCK_CREATE);
		
		GetComponent<GameManager>().PauseButton.GetComponent<ButtonColorTransitionController>().UpdateColor(blockColor.GetUnityColor(), AnimationsDurationsModel.BLOCK_CREATE);
		
		ComboTextController.GetInstance().GetComponent<TextColorTransitionController>().UpdateColor(blockColor.GetUnityColor(), AnimationsDurationsModel.BLOCK_CREATE);
		
		tutorialText.GetComponent<TextColorTransitionController>().UpdateColor(blockColor.GetUnityColor(), AnimationsDurationsModel.BLOCK_CREATE);
	}

	private IEnumerator ChangeStepCoroutine()
	{
		switch (currentStep)
		{
			case 1:
				List<BlockData> blockDataList = new List<BlockData>();

				foreach(int blockLevel in initialPipelineBlocksList)
				{
					BlockData blockData = new BlockData();

					blockData.level = blockLevel;

					blockData.type = BlockType.STANDARD;
				
					blockDataList.Add(blockData);
				}
				
				PipeLineController.LoadSavedData(blockDataList);

				PipeLineController.shouldCreateRandomBlocks = true;

				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.8f);

				List<BlockData> boardDataList = GameBoardController.GetInstance().GetBoardDataList();

				// Random.Range with integers excludes its upper bound, so any board entry can be
				// picked. The board list must not be empty.
				BlockData randomBlock = boardDataList[Random.Range(0, boardDataList.Count)];

				StartCoroutine(GameBoardController.GetInstance().GetBlockElementFromPosition(randomBlock.position).FillBlockFromPipeline(true));

				SlideModel.enableSlide = false;

				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.4f);

				break;

			case 2:
				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.3f);
				break;

			case 3:
				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.3f);
				break;

			case 4:
				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.3f);

				SlideHolderUIController.GetInstance().ShowSelf();

				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.3f);

				SlideHolderUIController.GetInstance().ShowCharger();
				
				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);

				SlideModel.enableSlide = true;
				
				SlideModel.chargeValue = SlideModel.GetMaxCharge();

				SlideHolderUIController.GetInstance().UpdateCharger(true);

				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.3f);

				break;

			case 5:
				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.3f);
				break;
			
			// Step 6 shows its message itself and ends with yield break, so the shared
			// message-and-resume code after the switch is skipped.
			case 6:
				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.3f);
				
				tutorialText.ChangeText(stepsMessages[currentStep - 1]);
				
				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(1.5f);
				
				tutorialText.DisableText();
				
				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.1f);
				
				ScoreTextController.GetInstance().EnableText();
				ScoreTextController.GetInstance().UpdateScore();
				
				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.4f);
				
				TopColorTextController.GetInstance().EnableText();
				TopColorTextController.GetInstance().UpdateUI(true, false);
				
				GameModel.gameModeData = new ClassicGameMode();
				GameModel.gameSession.gameMode = GameMode.CLASSIC;
				GameModel.UpdateSession(false);
				
				ActionManager.OnGameStarted();
				
				StorageManager.SaveGame(GameModel.gameModeData.mode);
				
				GameStateManager.ChangeState(GameState.PLAYING);
				
				yield break;
		}

		// Step 1 uses SetText on the text cleared by StartTutorial. Steps 2 to 5 use ChangeText.
		if(currentStep == 1)
		{
			tutorialText.SetText(stepsMessages[currentStep - 1]);
		}
		else if(currentStep > 1)
		{
			tutorialText.ChangeText(stepsMessages[currentStep - 1]);
		}

		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);

		GameStateManager.ChangeState(GameState.PLAYING);
	}

	public static TutorialSequence GetInstance()
	{
		return instance;
	}
}
