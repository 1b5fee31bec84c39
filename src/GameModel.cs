/*
 * Holds the game's shared static state: cached player data, the current session, the game-over
 * snapshot and the active mode definition, each created lazily on first access. UpdateSession
 * pulls the board, pipeline and slide charge from their controllers into the session, stores it in
 * the player data under its mode, and can raise OnBoardChanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameModel {
	public static System.Action<GameSessionData> OnBoardChanged;

	public static PlayerData loadedPlayerData;
	protected static GameSessionData _currentSession;
    protected static IGameModeData _currentMode;
    protected static GameSessionData _gameOverSession;

    public static GameBuild gameBuild = GameBuild.Release;

	public static PlayerData GetPlayerData ()  {
		if (loadedPlayerData == null) {
			// Loads from storage only once; later calls return the cached object.
			loadedPlayerData = StorageManager.ReadPlayerData ();
		}
		return loadedPlayerData;
	}

	public static void ResetSession(bool gameOver = false) {
		if (_currentSession == null) {
			_currentSession = new GameSessionData ();
		} else {
            if (gameOver) {
                // The snapshot is copied before Clear, so the game-over screen keeps the finished
                // game's values.
                _gameOverSession = gameSession.Copy();
            }
            // Clears in place, so anything else holding this session object, such as the player
            // data, sees it emptied too.
            _currentSession.Clear();
        }
	}

	public static GameSessionData gameSession {
		get {
			if (_currentSession == null) {
				ResetSession ();
			}
			return _currentSession;
		}
		set {
			_currentSession = value;
		}
	}

    public static GameSessionData GetGameOverSession() {
        if (_gameOverSession == null) {
            // Without a stored snapshot, the current session is copied and kept, so later calls
            // return that same copy.
            _gameOverSession = gameSession.Copy();
        }

        return _gameOverSession;
    }

	public static void UpdateSession (bool dispatchBoardChanged) {
		// The session object itself is stored, so the field updates below also reach the player
		// data.
		GetPlayerData ().UpdateGameSession (gameSession, gameSession.gameMode);
		gameSession.blocksList = new List<BlockData> (GameBoardController.GetInstance ().GetBoardDataList ());
		gameSession.pipelineList = PipeLineController.GetDataList ();
		gameSession.slideCharge = SlideModel.chargeValue;
		if (OnBoardChanged != null && dispatchBoardChanged) {
			OnBoardChanged (gameSession);
		}
	}

    //GAME MODES
    public static IGameModeData gameModeData {
        get {
            if (_currentMode == null) {
                // Classic is the default whenever no mode has been assigned.
                _currentMode = new ClassicGameMode();
            }
            return _currentMode;
        }
        set {
            _currentMode = value;
        }
    }

    public static ChallengeGameData GetChallengeData() {
        if (gameModeData is ChallengeGameData) {
            return gameModeData as ChallengeGameData;
        }
        return null;
    }
}
