/*
 * Decides whether a daily reward is due from the last reward time stored by CurrencyManager. A
 * reward unlocks at the reset hour on the calendar day after the last reward, whatever the time of
 * that reward.
 */
using System;
using UnityEngine;

public class DailyRewardsManager : BaseManager
{
    /// <summary>
    /// Scratch value that each call overwrites.
    /// </summary>
    DateTime TimeDisplayReward;

    float HourOfDayRewardReset = 8.0f; // local time reset

    public bool ShouldGiveReward()
    {
        if (ServicesFramework.GetInstance().GetCurrencyManager() == null)
            return false;

        DateTime LastTimeWatchedAd = ServicesFramework.GetInstance().GetCurrencyManager().GetLastTimeReward();

        // Get reset time on the day of the last reward
        TimeDisplayReward = LastTimeWatchedAd;

        TimeDisplayReward = TimeDisplayReward.Subtract(TimeDisplayReward.TimeOfDay);
        TimeDisplayReward = TimeDisplayReward.AddHours(HourOfDayRewardReset);

        // Set next day time available
        TimeSpan timeSinceReset = LastTimeWatchedAd.Subtract(TimeDisplayReward);
        // This works out to the reset hour on the next day: a reward at 06:00 or at 23:00 Monday
        // both give 08:00 Tuesday.
        DateTime NextTimeReward = LastTimeWatchedAd.AddHours(24.0f).Subtract(timeSinceReset);

        TimeSpan TimeTillNewAd = NextTimeReward.Subtract(DateTime.Now);

        Debug.Log("TimeTillNextReward  = " + TimeTillNewAd.TotalHours);

        // Only a strictly negative span counts, so the reward becomes due just after the reset
        // moment.
        if (TimeTillNewAd.TotalHours < 0)
            return true;
        else
            return false;
    }

    public override void Init()
    {

        // The result is only logged here.
        ShouldGiveReward();

        Initialized = true;
    }
}
