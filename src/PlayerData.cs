/*
 * Keeps the latest session for the classic and time-trial modes; other modes are neither stored
 * nor returned, and GetGameDataByMode gives null for them.
 */
using UnityEngine;

[System.Serializable]
public class PlayerData {
	public GameSessionData classicGameSessionData = new GameSessionData(GameMode.CLASSIC);
	public GameSessionData timeTrialGameSessionData = new GameSessionData(GameMode.TIME_TRIAL);

	public PlayerData(){}

	public void UpdateGameSession(GameSessionData data, GameMode mode) {
		switch (mode) {
			case GameMode.CLASSIC:
				// Stores the given object itself, so later changes to that session show through
				// here.
				classicGameSessionData = data;
				break;
			case GameMode.TIME_TRIAL:
				timeTrialGameSessionData = data;
				break;
		}
	}

	public GameSessionData GetGameDataByMode(GameMode mode) {
		GameSessionData data = null;
		switch (mode) {
			case GameMode.CLASSIC:
				data = classicGameSessionData;
				break;
			case GameMode.TIME_TRIAL:
				data = timeTrialGameSessionData;
				break;
		}
		return data;
	}
}
