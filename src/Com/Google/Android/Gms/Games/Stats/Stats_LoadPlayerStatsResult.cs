/*
 * Result of a player stats load, carrying the usual status plus the loaded PlayerStats object.
 */
using Com.Google.Android.Gms.Games.Stats;
namespace Com.Google.Android.Gms.Games.Stats
{
    /// <java-name>
    /// com/google/android/gms/games/stats/Stats$LoadPlayerStatsResult
    /// </java-name>
    public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
    {
        PlayerStats getPlayerStats();
    }
}
