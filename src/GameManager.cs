/*
 * Drives one game scene through its phases: setup on load, starting play, pausing, game over and
 * leaving for the menu. Awake publishes the component as a static instance; Start unloads the
 * leftover menu scene and, after a delay, runs PreGame, which either shows the select level dialog
 * or restores a board through ShowGameUICoroutine. StartGame, GameOver and the pause methods move
 * GameStateManager between states and animate the shared buttons, with CLASSIC, TIME_TRIAL,
 * CHALLENGE and TUTORIAL each taking their own branch. Game data lives in the static GameModel,
 * SlideModel and StorageManager, so the order of resets, loads and saves within each method
 * decides what the board shows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Overwritten by every Awake, so it always points at the manager of the most recently loaded
	/// game scene.
	/// </summary>
	protected static GameManager instance = null;

	public GameMode gameMode;

	public GameObject EventSystem;
	
	public GameObject LeaderboardsButton;
	public GameObject RestartButton;
	public GameObject PauseButton;

	public GameObject preloaderDialog;
	
	/// <summary>
	/// Set to true by every ShowGameUI call and never cleared within this class.
	/// </summary>
	public static bool IsFirstStart = false; //indicates if ShowGameUI should display SelectLevelDialog or not

	public static GameManager GetInstance()
	{
		return instance;
	}

    void Awake()
    {
        // Assigned in Awake so other objects' Start methods can already reach it through
        // GetInstance.
        instance = this;

		if (!ColorsModel.colorsLoaded)
            ColorsModel.Init();
    }

	// Use this for initialization
	void Start()
	{
		// Set-up is delayed by the value 0.5 passed to PreGame rather than run in the same frame.
		PreGame(0.5f);
		
		StartCoroutine(RepairSceneLoadCoroutine());
	}

	/// <summary>
	/// Unloads whichever menu scene fits the platform, mobile or WebGL; other platforms leave
	/// unloadOperation null and skip the wait.
	/// </summary>
	IEnumerator RepairSceneLoadCoroutine()
	{
		AsyncOperation unloadOperation = null;
		try
		{
			if (Application.isMobilePlatform)
	        {
	            unloadOperation = SceneManager.UnloadSceneAsync(SceneEnum.MenuScene.ToString());
	        }
	        else if (Application.platform == RuntimePlatform.WebGLPlayer)
	        {
	            unloadOperation = SceneManager.UnloadSceneAsync(SceneEnum.MenuSceneHTML5.ToString());
	        }
		} 
		catch (System.ArgumentException e)
		{
			// A failed unload is only logged; unloadOperation stays null, so the steps below are
			// skipped.
			Debug.LogWarning("MENU SCENE WAS NOT LOADED: " + e.Message);
		}
        

        if (unloadOperation != null)
		{
            float unloadProgress = unloadOperation.progress * 100f;
			// Polls every frame until progress reaches 90 percent, for example 0.9 times 100 gives
			// 90 and ends the loop.
			while (unloadProgress < 90)
			{
                unloadProgress = unloadOperation.progress * 100f;
				yield return null;
			}	

			SceneModel.gameScene = null;

			// Turning the EventSystem object off and on and adding a BaseInput happens only after
			// the menu scene is gone.
			EventSystem.SetActive(false);
            EventSystem.SetActive(true);
            EventSystem.AddComponent<BaseInput>();
        }
	}

	public void GoToMenuScene()
	{
		StartCoroutine(GoToMenuSceneCoroutine());
	}

	IEnumerator GoToMenuSceneCoroutine()
	{
		// The preloader is shown before the wait, so it covers the screen while the menu scene
		// loads.
		preloaderDialog.GetComponent<AnimatingDialogController>().Show();
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.4f);
		
		StartCoroutine(SceneSwitcher.LoadMenuSceneAsyncStatic(true));
	}

	public void Restart()
	{
		// Saves before reloading, because reloading the scene runs Awake and Start again and
		// restores from storage.
		StorageManager.SaveGame(GameModel.gameModeData.mode);
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public static GameMode GetGameMode()
	{
		// Static but reads the instance, so it throws if no GameManager has run Awake yet.
		return instance.gameMode;
	}

	public void PreGameOver()
	{
		// Only the state changes here and, in TIME_TRIAL, the timer stops; the screens change
		// later in GameOver.
		GameStateManager.ChangeState(GameState.PRE_GAME_OVER);

		if (GameModel.gameModeData.mode == GameMode.TIME_TRIAL)
		{
			TimeTrialTextController.GetInstance().StopTimer();
		}
	}

	public void GameOver(bool goalAchieved)
	{
		GameStateManager.ChangeState(GameState.GAME_OVER);

		StartCoroutine(GameOverCoroutine(goalAchieved));
	}

	protected IEnumerator GameOverCoroutine(bool goalAchieved)
	{
		// Each branch hides the pipeline, slider and board in steps, waiting between them so the
		// animations play one after another before a dialog appears.
		PipeLineController.GetInstance().EraseElements();
		SlideHolderUIController.GetInstance().HideComboBox();

		RestartButton.GetComponent<ButtonAnimateController>().Hide();
		LeaderboardsButton.GetComponent<ButtonAnimateController>().Hide();
		PauseButton.GetComponent<ButtonAnimateController>().Hide();

		// Modes outside these three branches skip straight to ActionManager.OnGameOver.
		if (GameModel.gameModeData.mode == GameMode.CLASSIC || GameModel.gameModeData.mode == GameMode.TIME_TRIAL)
		{
			PipeLineController.GetInstance().Hide();
			SlideHolderUIController.GetInstance().HideSelf();

			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.3f);
			AnimatorExecutive.AnimateScale (TopColorTextController.GetInstance().gameObject, new Vector3 (0, 0, 1), 0.2f, Ease.EaseInSine);
			
			GameBoardController.GetInstance().Hide();

			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.4f);
			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);

			GameOverClassicDialogController.GetInstance().UpdateUI();
			GameOverClassicDialogController.GetInstance().GetComponent<AnimatingDialogController>().ShowImmediately();
			GameOverClassicDialogController.GetInstance().Show();
			
			// The level is read from gameSession before ResetSession runs below.
			ServicesFramework.GetInstance().GetGooglePlayServicesManager().ReportScoreToLeaderboard(GameModel.gameSession.level, GameModel.gameModeData.mode);

			GameModel.ResetSession(true);
		}
		else if (GameModel.gameModeData.mode == GameMode.CHALLENGE)
		{
			ChallengeHolderController.GetInstance().DisableHolder();

			PipeLineController.GetInstance().Hide();
			SlideHolderUIController.GetInstance().HideSelf();

			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.3f);
			ChallengeHolderController.GetInstance().DisableHolder();

			GameBoardController.GetInstance().Hide();

			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.4f);
			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);

			if (goalAchieved)
			{
				ChallengeFinishedDialogController.GetInstance().UpdateUI();
				ChallengeFinishedDialogController.GetInstance().GetComponent<AnimatingDialogController>().ShowImmediately();
				ChallengeFinishedDialogController.GetInstance().Show();
				
				// Advances progress to the challenge after this one, for example finishing index 3
				// sets the active challenge to 4.
				ChallengesModel.UpdateActiveChallenge(GameModel.GetChallengeData().index + 1);
			}
			else
			{
				ChallengeFailedDialogController.GetInstance().UpdateUI();
				ChallengeFailedDialogController.GetInstance().GetComponent<AnimatingDialogController>().ShowImmediately();
				ChallengeFailedDialogController.GetInstance().Show();
			}

			GameModel.ResetSession(true);
		}

		ActionManager.OnGameOver();
	}

	public void AddEndGameCurrency()
	{
		// CLASSIC and TIME_TRIAL rewards are based on the level of the finished session from
		// GetGameOverSession.
		if (GameModel.gameModeData.mode == GameMode.CLASSIC || GameModel.gameModeData.mode == GameMode.TIME_TRIAL)
		{
			ServicesFramework.GetInstance().GetCurrencyManager().AddEndGameUnlockPoints(GameModel.GetGameOverSession().level);
			ServicesFramework.GetInstance().GetCurrencyManager().HandleDailyReward(GameModel.GetGameOverSession().level);
			ServicesFramework.GetInstance().GetAdsManager().HandleAds();
		}
		else if (GameModel.gameModeData.mode == GameMode.CHALLENGE && !GameModel.GetChallengeData().completed)
		{
			ServicesFramework.GetInstance().GetCurrencyManager().AddUnlockPoints(GameModel.GetChallengeData().rewardsUnlockPoints);
		}
	}

	public void StartGame()
	{
		// Started by name, matching how PreGame starts its coroutine.
		StartCoroutine("StartGameCoroutine");
	}

	IEnumerator StartGameCoroutine()
	{
		GameStateManager.ChangeState(GameState.PLAYING);
        
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.1f);

		// Each mode shows its own buttons: LeaderboardsButton on mobile, RestartButton on WebGL
		// for CLASSIC and TIME_TRIAL, and RestartButton in CHALLENGE; PauseButton appears in all
		// three.
		if (GameModel.gameModeData.mode == GameMode.CLASSIC)
		{
			if (Application.isMobilePlatform)
				AnimatorExecutive.AnimateScale (LeaderboardsButton, new Vector3 (1f, 1f, 1f), 0.2f, Ease.EaseOutSine);
			else if (Application.platform == RuntimePlatform.WebGLPlayer)
				AnimatorExecutive.AnimateScale (RestartButton, new Vector3 (1f, 1f, 1f), 0.2f, Ease.EaseOutSine);

			AnimatorExecutive.AnimateScale (PauseButton, new Vector3 (1f, 1f, 1f), 0.2f, Ease.EaseOutSine);
			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);
			
			TopColorTextController.GetInstance().UpdateUI(true, false);
		}
		else if (GameModel.gameModeData.mode == GameMode.TIME_TRIAL)
		{
			if (Application.isMobilePlatform)
				AnimatorExecutive.AnimateScale (LeaderboardsButton, new Vector3 (1f, 1f, 1f), 0.2f, Ease.EaseOutSine);
			else if (Application.platform == RuntimePlatform.WebGLPlayer)
				AnimatorExecutive.AnimateScale (RestartButton, new Vector3 (1f, 1f, 1f), 0.2f, Ease.EaseOutSine);

			AnimatorExecutive.AnimateScale (PauseButton, new Vector3 (1f, 1f, 1f), 0.2f, Ease.EaseOutSine);

			// Unlike CLASSIC, TIME_TRIAL does not wait before starting its timer.
			TimeTrialTextController.GetInstance().StartTimer();
		}
		else if (GameModel.gameModeData.mode == GameMode.CHALLENGE)
		{
			AnimatorExecutive.AnimateScale(RestartButton, new Vector3(1f, 1f, 1f), AnimationsDurationsModel.BUTTON_SHOW, Ease.EaseOutSine);
			AnimatorExecutive.AnimateScale(PauseButton, new Vector3(1f, 1f, 1f), AnimationsDurationsModel.BUTTON_SHOW, Ease.EaseOutSine);

			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);

			ChallengeHolderController.GetInstance().EnableHolder();
			ChallengeHolderController.GetInstance().UpdateUI();
		}
		else if (GameModel.gameModeData.mode == GameMode.TUTORIAL)
		{
		
		}

		// Runs for every mode, TUTORIAL included, after the mode-specific branch.
		ComboTextController.GetInstance().UpdateCombo();
		StorageManager.SaveGame();
		ActionManager.OnGameStarted();
	}

	public void Pause()
	{
		// Pausing is ignored once game over has begun, so the end sequence cannot be interrupted.
		if (GameStateManager.currentState != GameState.GAME_OVER &&
		    GameStateManager.currentState != GameState.PRE_GAME_OVER)
			GameStateManager.ChangeState (GameState.PAUSE);
	}

	public void Resume()
	{
		GameState currentState = GameStateManager.currentState;
		// Only PAUSE leads back to PLAYING; any other state is left as it is.
		switch (currentState)
		{
			case GameState.PAUSE:
				GameStateManager.ChangeState (GameState.PLAYING);
				break;
		}
	}

	//GameMode
	public void PreGame(float delaySeconds = 0f)
	{
		// Both the CHALLENGE branch and the defaults of ShowGameUI use starting level 5.
		StartCoroutine("PreGameCoroutine", delaySeconds);	
	}

	protected IEnumerator PreGameCoroutine(float delaySeconds)
	{
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(delaySeconds);

		if (GameModel.gameModeData.mode == GameMode.CLASSIC || GameModel.gameModeData.mode == GameMode.TIME_TRIAL)
		{
			//go to this state from the select level dialog
			ShowGameUI();
		}
		else if (GameModel.gameModeData.mode == GameMode.CHALLENGE)
		{
			//go to this state from the select challenge dialog
			ShowGameUI(false, 5);
		}
		else if (GameModel.gameModeData.mode == GameMode.TUTORIAL)
		{
			//unfortunately TopColoredText, TimeTrial and ScoreText need to call their UpdateUI to Disable
			//because functionality depends on the instance of each one; we will DisableText for each here instead
			GameModel.ResetSession(false);
			
			// TUTORIAL skips ShowGameUI, so the mode texts and holder are hidden here directly
			// before the tutorial component is added.
			TopColorTextController.GetInstance().DisableText();
			TimeTrialTextController.GetInstance().DisableText();
			ScoreTextController.GetInstance().DisableText();
			ChallengeHolderController.GetInstance().DisableHolder();
			
			AnimatorExecutive.AnimateScale(RestartButton, new Vector3(1f, 1f, 1f), AnimationsDurationsModel.BUTTON_SHOW, Ease.EaseOutSine);
			AnimatorExecutive.AnimateScale(PauseButton, new Vector3(1f, 1f, 1f), AnimationsDurationsModel.BUTTON_SHOW, Ease.EaseOutSine);

			TutorialSequence tutorialSeq = gameObject.AddComponent<TutorialSequence>();
			tutorialSeq.StartTutorial();
		}
	}
	//GameMode End

	//OnGameSceneLoaded
	//This function takes care of checking if it's first time the game is loaded and possibly showing the select level dialog
	public void ShowGameUI(bool firstGame = false, int startingLevel = 5)
	{
		// Set before any check, so it is true whichever path below is taken.
		IsFirstStart = true;

		ActionManager.ClearActions();

		// Resets run before LoadGameData so a loaded save fills the cleared session.
		GameModel.ResetSession(false);
		SlideModel.ResetCharge();

		BlockGenerationModel.Reset();

		bool saveGameDataLoaded = StorageManager.LoadGameData(GameModel.gameModeData.mode);
        
		// Goes straight to the board when a new game was requested, on WebGL, in CHALLENGE, or
		// when a non-empty save was loaded; only then is the select level dialog skipped.
		if (firstGame || Application.platform == RuntimePlatform.WebGLPlayer || GameModel.gameModeData.mode == GameMode.CHALLENGE ||
            (saveGameDataLoaded && !GameModel.gameSession.IsEmpty()))
		{
			//saved data exists, load that; same for web because of Init limitation
			bool continueGameLoaded = GameModel.gameModeData.mode == GameMode.CHALLENGE ||
			                          (saveGameDataLoaded && !GameModel.gameSession.IsEmpty());
			
			StartCoroutine(ShowGameUICoroutine(!continueGameLoaded, startingLevel));
		}
		else
		{
			SelectLevelDialogController.GetInstance().GetComponent<AnimatingDialogController>().ShowImmediately();
			SelectLevelDialogController.GetInstance().Show();
		}
	}
	
	//I split OnGameSceneLoaded into 2 functions because when the Select Dialog is shown it serves a callback
	//and we don't want to wait for it to finish, so we make a different call to ShowGameUICoroutine
	protected IEnumerator ShowGameUICoroutine(bool firstGame, int startingLevel)
	{
		// In CHALLENGE continueGameLoaded is always true, so a challenge always takes the load
		// branch below, fed from the challenge data set here.
		GameStateManager.ChangeState(GameState.LOAD_GAME_DATA);
		Debug.Log("Game loaded: " + firstGame + "|" + startingLevel + "|" + GameModel.gameSession.ToString());

		if (GameModel.gameModeData.mode == GameMode.CHALLENGE)
		{
			ChallengeGameData data = GameModel.gameModeData as ChallengeGameData;
			data.completed = data.index < ChallengesModel.activeChallenge;
			GameModel.gameSession.pipelineList = data.GetPipelineBlocksList();
			GameModel.gameSession.blocksList = data.GetGameboardBlocksList();
            SlideModel.chargeValue = data.sliderCharge;
		}

		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);

		GameBoardController.GetInstance().Show();

		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.4f);

		PipeLineController.GetInstance().Show();
		SlideHolderUIController.GetInstance().ShowSelf();

		// The slide is enabled after the pipeline and slider are shown.
		SlideModel.enableSlide = true;

		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.3f);

		if (firstGame)
		{
			GameModel.gameSession.level = startingLevel;

			PipeLineController.CreateInitialElements();
			GameBoardController.GetInstance().FillInitialLoad();

			if (GameModel.gameModeData.mode == GameMode.CLASSIC || GameModel.gameModeData.mode == GameMode.TIME_TRIAL)
			{
				// A new CLASSIC or TIME_TRIAL game starts with slide charge by level: 20 to 39
				// gives 10, 40 and up gives 20, and lower levels keep the current charge.
				if (startingLevel >= 20 && startingLevel < 40)
				{
					SlideModel.chargeValue = 10f;
				}
				else if (startingLevel >= 40)
				{
					SlideModel.chargeValue = 20f;
				}
			}
		}
		else
		{
			// Continuing loads the board first, then after a short wait the pipeline, and in
			// CLASSIC or TIME_TRIAL also the saved slide charge.
			GameBoardController.GetInstance().LoadGameBoardData();

			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);

			if (GameModel.gameModeData.mode == GameMode.CLASSIC || GameModel.gameModeData.mode == GameMode.TIME_TRIAL)
			{
				PipeLineController.LoadSavedData(GameModel.gameSession.pipelineList);
				SlideModel.chargeValue = GameModel.gameSession.slideCharge;
			}
			else if (GameModel.gameModeData.mode == GameMode.CHALLENGE)
			{
				ChallengeGameData data = GameModel.gameModeData as ChallengeGameData;
				PipeLineController.LoadSavedData(data.GetPipelineBlocksList());
			}
		}

		// Runs after every charge assignment above so the slider shows the final value.
		SlideHolderUIController.GetInstance().UpdateCharger(true);

		switch (GameModel.gameModeData.pipelineType)
		{
		case PipelineType.PREDEFINED:
			// Only PREDEFINED and RANDOM set the flag; any other pipeline type leaves its previous
			// value.
			PipeLineController.shouldCreateRandomBlocks = false;
			break;
		case PipelineType.RANDOM:
			PipeLineController.shouldCreateRandomBlocks = true;
			break;
		}
		
		//text reset stuff
		TopColorTextController.GetInstance().DisableText();
		// Every mode text is hidden first, then only the one for the current mode is shown again.
		TimeTrialTextController.GetInstance().DisableText();
		ChallengeHolderController.GetInstance().DisableHolder();
		
		switch (GameModel.gameModeData.mode)
		{
		case GameMode.CLASSIC:
			TopColorTextController.GetInstance().EnableText();
			break;
		case GameMode.CHALLENGE:
			break;
		case GameMode.TIME_TRIAL:
			TimeTrialTextController.GetInstance().EnableText();
			break;
		case GameMode.TUTORIAL:
			break;
		}
		//end reset stuff

		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.32f);
		// OnPreGame runs only after the last wait, once the board, pipeline and texts are in
		// place.
		ActionManager.OnPreGame ();
	}
}
