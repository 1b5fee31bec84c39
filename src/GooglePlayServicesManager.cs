using System;

/// <summary>
/// The leaderboard and achievement service under the name its callers use.
/// </summary>
public class GooglePlayServicesManager : GameCenterManager
{
	public void GetScoreFromLeaderboard(Action<int, GameMode> callback, GameMode mode)
	{
		GameSessionData session = new GameSessionData(mode);
		Action onLoaded = null;

		onLoaded = () =>
		{
			LeaderboardLoadSuccessful -= onLoaded;
			callback(session.allTimeHighestLevel, mode);
		};

		LeaderboardLoadSuccessful += onLoaded;
		GetScoreFromLeaderboard(session);
	}
}
