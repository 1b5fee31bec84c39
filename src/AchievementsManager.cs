/*
 * Builds the achievement list in Init and checks it each time ActionManager raises an action, but
 * only block level-ups lead to a check. Each entry's Value is its threshold, and its Reward is the
 * same number, so the "made 5 combos" entry pays 5 unlock points. A reached entry is taken out of
 * the list and then reported, rewarded and shown. ExcludeFinishedAchievements drops entries whose
 * ids are already finished. Init must run first, because it creates the list and subscribes to
 * ActionManager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The achievements of GPGSIds that fit AchievementType, checked on ActionManager's level-ups; each
/// is reported, rewarded and shown once.
/// </summary>
public class AchievementsManager : BaseManager
{
	/// <summary>
	/// Holds only the achievements still to unlock; entries leave on unlock or exclusion and are
	/// never added back after Init.
	/// </summary>
	protected List<BaseAchievement> achievementsList;

	public override void Init()
	{
		achievementsList = new List<BaseAchievement>();

		// Combo index i needs a combo of i + 4, so index 0 needs 4 and the last (index 12) needs
		// 16.
		string[] combos = { GPGSIds.achievement_made_4_combos, GPGSIds.achievement_made_5_combos, GPGSIds.achievement_made_6_combos,
			GPGSIds.achievement_made_7_combos, GPGSIds.achievement_made_8_combos, GPGSIds.achievement_made_9_combos,
			GPGSIds.achievement_made_10_combos, GPGSIds.achievement_made_11_combos, GPGSIds.achievement_made_12_combos,
			GPGSIds.achievement_made_13_combos, GPGSIds.achievement_made_14_combos, GPGSIds.achievement_made_15_combos,
			GPGSIds.achievement_made_16_combos };
		// Chain index i needs a chain of i + 6, so index 0 needs 6 and the last (index 10) needs
		// 16.
		string[] chains = { GPGSIds.achievement_six_blocks_chain, GPGSIds.achievement_seven_blocks_chain, GPGSIds.achievement_eight_blocks_chain,
			GPGSIds.achievement_nine_blocks_chain, GPGSIds.achievement_ten_blocks_chain, GPGSIds.achievement_eleven_blocks_chain,
			GPGSIds.achievement_twelve_blocks_chain, GPGSIds.achievement_thirteen_blocks_chain, GPGSIds.achievement_fourteen_blocks_chain,
			GPGSIds.achievement_fifteen_blocks_chain, GPGSIds.achievement_sixteen_blocks_chain };
		// Index i needs at most i + 1 filled blocks, so these thresholds work as maximums, not
		// minimums.
		string[] onlyBlocks = { GPGSIds.achievement_only_one_block_on_the_board, GPGSIds.achievement_only_two_block_on_the_board,
			GPGSIds.achievement_only_three_block_on_the_board };
		// Level index i needs level (i + 1) * 10, so index 9 needs level 100.
		string[] levels = { GPGSIds.achievement_reach_level_10, GPGSIds.achievement_reach_level_20, GPGSIds.achievement_reach_level_30,
			GPGSIds.achievement_reach_level_40, GPGSIds.achievement_reach_level_50, GPGSIds.achievement_reach_level_60,
			GPGSIds.achievement_reach_level_70, GPGSIds.achievement_reach_level_80, GPGSIds.achievement_reach_level_90,
			GPGSIds.achievement_reach_level_100 };

		// the reward is the number the achievement needs
		for (int i = 0; i < combos.Length; i++)
		{
			achievementsList.Add(new BaseAchievement(combos[i], "Made " + (i + 4) + " combos", i + 4, AchievementType.Combo, i + 4));
		}
		for (int i = 0; i < chains.Length; i++)
		{
			achievementsList.Add(new BaseAchievement(chains[i], (i + 6) + " blocks chain", i + 6, AchievementType.Chain, i + 6));
		}
		for (int i = 0; i < onlyBlocks.Length; i++)
		{
			achievementsList.Add(new BaseAchievement(onlyBlocks[i], "Only " + (i + 1) + " blocks on the board", i + 1, AchievementType.OnlyBlock, i + 1));
		}
		for (int i = 0; i < levels.Length; i++)
		{
			achievementsList.Add(new BaseAchievement(levels[i], "Reach level " + (i + 1) * 10, (i + 1) * 10, AchievementType.ReachLevel, (i + 1) * 10));
		}

		// Each Init call adds one more handler, so OnAction runs once per Init.
		ActionManager.OnAction += OnAction;

		Initialized = true;
	}

	public void ExcludeFinishedAchievements(List<string> ids)
	{
		achievementsList.RemoveAll(achievement => ids.Contains(achievement.Id));
	}

	protected void OnAction(ActionEnum action, int levelsGained)
	{
		if (action != ActionEnum.BLOCK_LEVEL_UP)
		{
			return;
		}

		// Iterates a copy because Unlock removes from achievementsList; removing from the list
		// being enumerated would throw InvalidOperationException.
		foreach (BaseAchievement achievement in achievementsList.ToArray())
		{
			if (IsReached(achievement, levelsGained))
			{
				Unlock(achievement);
			}
		}
	}

	protected bool IsReached(BaseAchievement achievement, int levelsGained)
	{
		switch (achievement.AchievementType)
		{
			case AchievementType.Combo:
				return GameModel.gameSession.GetCombo() >= achievement.Value;
			case AchievementType.Chain:
				// Takes levelsGained + 1 as the chain length, so gaining 5 levels at once counts
				// as a 6-block chain and reaches the first chain entry.
				return levelsGained + 1 >= achievement.Value;
			case AchievementType.OnlyBlock:
				// Compares the blocks filled right now; with 2 filled blocks both the "two" and
				// "three" entries unlock in the same pass, and an empty board unlocks all three.
				return GameBoardController.GetInstance().GetFilledBlocksList().Count <= achievement.Value;
			case AchievementType.ReachLevel:
				return GameModel.gameSession.level >= achievement.Value;
		}
		// A type with no case here never unlocks.
		return false;
	}

	protected void Unlock(BaseAchievement achievement)
	{
		// Removed before the service calls, so later level-ups skip this entry even if one of the
		// calls below throws.
		achievementsList.Remove(achievement);

		ServicesFramework.GetInstance().GetGooglePlayServicesManager().ReportAchievement(achievement.Id);
		ServicesFramework.GetInstance().GetCurrencyManager().AddUnlockPoints(achievement.Reward);
		AchievementsNotificationController.GetInstance().ShowNotification(achievement);
	}
}
