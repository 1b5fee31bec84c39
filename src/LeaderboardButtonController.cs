/*
 * Opens the leaderboard for the game mode of the current scroll page, or starts a sign-in through
 * the Google Play services manager when not authenticated. Offline taps do nothing.
 */
using UnityEngine;

public class LeaderboardButtonController : MonoBehaviour {
    private static LeaderboardButtonController instance;

	void Awake () {
        instance = this;
	}

    public void ShowLeaderboard() {
        if (!ConnectivityManager.GetInstance().IsConnected()) {
            return;
        }

        if (ServicesFramework.GetInstance().GetGooglePlayServicesManager() != null && ServicesFramework.GetInstance().GetGooglePlayServicesManager().IsAuthenticated) {
            ServicesFramework.GetInstance().GetGooglePlayServicesManager().ShowTopScoreLeaderboard(
                GetGameModeForPageIndex(ScrollSnap.instance.currentPageIndex));
        }
        else if (ServicesFramework.GetInstance().GetGooglePlayServicesManager() != null) {
            ServicesFramework.GetInstance().GetGooglePlayServicesManager().SignIn();
        }
    }

    GameMode GetGameModeForPageIndex(int currentPageIndex) {
        // Page 3 maps to time trial; every other index, including out-of-range ones, maps to
        // classic.
        if (currentPageIndex == 3) {
            return GameMode.TIME_TRIAL;
        }
        else {
            return GameMode.CLASSIC;
        }
    }

    public static LeaderboardButtonController GetInstance() {
        return instance;
    }
}
