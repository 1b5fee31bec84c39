/*
 * Interface for asking the Play Games service for player statistics, answered asynchronously
 * through a pending result object.
 */
using Com.Google.Android.Gms.Games.Stats;
namespace Com.Google.Android.Gms.Games.Stats
{
    /// <java-name>
    /// com/google/android/gms/games/stats/Stats
    /// </java-name>
    public interface Stats
    {
        /// <summary>
        /// The bool is passed through to the underlying Java call unchanged.
        /// </summary>
        Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }
}
