/*
 * Wraps Unity's Social API for sign-in, score and achievement reporting, reading back leaderboard
 * scores and opening the platform's own screens. Init hooks the sign-in handler and starts
 * authentication; when the platform reports success, the static SignInSuccessful event triggers an
 * achievements load, and the ids at full completion are handed to the achievements manager. Game
 * modes map onto two leaderboard ids, used both for reporting and for reading back the local
 * user's score, and a successful read raises LeaderboardLoadSuccessful.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenterManager : BaseManager
{
    /// <summary>
    /// Set only inside the Authenticate callback, so it stays false until the platform answers.
    /// </summary>
    public bool IsAuthenticated = false;

    /// <summary>
    /// Null until the first successful sign-in creates it, so GetCompletedAchivementes returns null
    /// before then.
    /// </summary>
    private List<string> CompletedAchievementsIds;
    private string TopScoreId = "GCClassicId";
    private string TimeTrialId = "GCTimeTrialId";

    public static event System.Action SignInSuccessful;
    public static event System.Action LeaderboardLoadSuccessful;

    public override void Init()
    {
        // Subscribed before SignIn so the handler is attached by the time the authentication
        // callback raises the event.
        SignInSuccessful += OnSignSuccessful;

        SignIn();

        // Marked initialized at once; authentication completes later through the callback.
        Initialized = true;
    }

    public void SignIn()
    {
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                IsAuthenticated = true;

                if (SignInSuccessful != null)
                {
                    SignInSuccessful();
                }
            }
            else
            {
                IsAuthenticated = false;
            }
        });
    }

    private void OnSignSuccessful()
    {
        Debug.Log("GamecenterManager: OnSignSuccessful");

        LoadCompletedAchievements();
    }

    public void CheckLeaderboardAndReward()
    {
    }

    public void ReportScoreToLeaderboard(int Score, GameMode mode)
    {
        string leaderBoardId = GetLeaderBoardIdForGameMode(mode);
            
        Social.Active.ReportScore(Score, leaderBoardId, success =>
        {
            if (success)
            {

            }
            else
            {
                Debug.Log("Add Score Fail");
            }
        });
    }

    /// <summary>
    /// Any mode other than TIME_TRIAL, including CLASSIC, uses the classic board id.
    /// </summary>
    private string GetLeaderBoardIdForGameMode(GameMode mode)
    {
        switch (mode)
        {
            case GameMode.CLASSIC: return TopScoreId;
            case GameMode.TIME_TRIAL: return TimeTrialId;
            default: return TopScoreId;
        }
    }

    public void ReportAchievement(string id)
    {
        // Reports 100 percent progress, unlocking the achievement in one call; the result is
        // ignored.
        Social.Active.ReportProgress(id, 100, success => { });
    }

    private void LoadCompletedAchievements()
    {
        // A fresh list on each load, so a repeated sign-in starts counting from empty.
        CompletedAchievementsIds = new List<string>();
        Social.Active.LoadAchievements(OnAchievementsLoaded);
    }

    public List<string> GetCompletedAchivementes()
    {
        return CompletedAchievementsIds;
    }

    void OnAchievementsLoaded(IAchievement[] achievements)
    {
        if (Application.isEditor)
        {
            //editor achievements return 0 % for some reason
            return;
        }

        if (achievements != null)
        {
            foreach (IAchievement achievement in achievements)
            {
                // Only achievements at exactly 100 percent count; null entries are skipped.
                if (achievement != null && achievement.percentCompleted == 100)
                {
                    CompletedAchievementsIds.Add(achievement.id);
                }
            }
        }
        // Also runs when achievements is null, passing the empty list.
        ServicesFramework.GetInstance().GetAchievementsManager().ExcludeFinishedAchievements(CompletedAchievementsIds);
    }

    public void ShowTopScoreLeaderboard(GameMode gameMode)
    {
        Social.ShowLeaderboardUI();
    }

    public void ShowAchievementsUI()
    {
        Social.ShowAchievementsUI();
    }

    public void GetScoreFromLeaderboard (GameSessionData gameSession)
    {
        ILeaderboard leaderboard = Social.CreateLeaderboard();
        leaderboard.id = GetLeaderBoardIdForGameMode(gameSession.gameMode);
        leaderboard.LoadScores(ok =>
        {
            if (ok)
            {
                // The long score value is narrowed to int, then raised to at least 1 by
                // CheckValue.
                gameSession.allTimeHighestLevel = CheckValue((int) leaderboard.localUserScore.value);
                Debug.Log("GamecenterManager " + gameSession.gameMode + ".allTimeHighestLevel = " + gameSession.allTimeHighestLevel);

                if (LeaderboardLoadSuccessful != null)
                {
                    LeaderboardLoadSuccessful();
                }
            }
            else
            {
                Debug.Log("Error retrieving leaderboardi");
            }
        });
    }

    /// <summary>
    /// Clamps to a minimum of 1: a score of 0 or -5 becomes 1, while 12 stays 12.
    /// </summary>
    private int CheckValue (int value)
    {
        if (value < 1)
            return 1;
        else
            return value;
    }
}
