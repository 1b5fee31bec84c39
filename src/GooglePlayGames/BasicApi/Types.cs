using UnityEngine;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);

    public enum DataSource
    {
        /// <summary>
        /// Try to retrieve data from the cache first. If the data is sufficiently old (how
        /// old is "sufficiently old" is platform defined), new data will be fetched from
        /// the server prior to invoking the callback.
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Fetch data from the network. If the network is not available, an error will be returned.
        /// </summary>
        ReadNetworkOnly
    }

    /// <summary>
    /// Determines the time span for which scores will be retrieved.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Scores within the current day sorted.
        /// </summary>
        Daily = 1,

        /// <summary>
        /// Scores within the current week sorted.
        /// </summary>
        Weekly = 2,

        /// <summary>
        /// All time scores sorted.
        /// </summary>
        AllTime = 3
    }

    /// <summary>
    /// Determines the collection of scores that will be retrieved. For tournaments
    /// which are not presently supported, this leaderboard enum will cause alerts
    /// when calling ReportScore or GetScore.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Scores posted by all players sorted.
        /// </summary>
        Public = 1,

        /// <summary>
        /// Scores posted only by the player's circles. This leaderboard
        /// does not support Social retrieval at this time.
        /// </summary>
        Social = 2
    }

    /// <summary>
    /// Score Start determines where the scores returned will start. For
    /// example, TopScores will return scores from the very top. PlayerCentered is for
    /// retrieving a page of scores centered on the Player.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// The top scores.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// The players centered score.
        /// </summary>
        PlayerCentered = 2
    }
}
