/*
 * Runs the player as a separate process through World.Play with scripted commands, then checks its
 * printed screens and the files it leaves in the data folder. The output is split on "\n> ", so
 * screens[0] holds what came before the first command and each later entry is one command's
 * answer. Currency is written and read directly as a BinaryFormatter-serialised CurrencyData in
 * Crnc.gd. This lets a test set reward and ad dates before a run, and check the balance and ad
 * provider after it.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

/// <summary>
/// Currency and the daily reward, ads, leaderboards and achievements, each reaching
/// its stand-in, driven through the player.
/// </summary>
public class ServicesTests
{
	/// <summary>
	/// Overwrites the currency file in the data folder before the player starts.
	/// </summary>
	static void WriteCurrency(string data, CurrencyData currency)
	{
		using (FileStream file = File.Create(Path.Combine(data, "Crnc.gd")))
			new BinaryFormatter().Serialize(file, currency);
	}

	static CurrencyData ReadCurrency(string data)
	{
		using (FileStream file = File.OpenRead(Path.Combine(data, "Crnc.gd")))
			return (CurrencyData)new BinaryFormatter().Deserialize(file);
	}

	/// <summary>
	/// Both scripts end in a game over after waiting 22 and then 4 seconds of play. The first
	/// swipes left twice to reach the time trial button, and the second restarts from the game over
	/// dialog.
	/// </summary>
	const string TimeTrialToGameOver = "swipe left;swipe left;press TimeTrialButton;wait 3;press SelectLevelPlayButton;wait 22;wait 4";
	const string AnotherTimeTrial = "press GameOverRestartButton;wait 3;press SelectLevelPlayButton;wait 22;wait 4";

	[Fact]
	public void GameOversPayHalfTheLevelTheDailyRewardOnceAndAnInterstitialEveryThird()
	{
		string data = World.NewData(World.PastTutorial);
		// Before the three games, the last reward is set two days back and the last ad watch to
		// now.
		WriteCurrency(data, new CurrencyData { DateLastReward = DateTime.Now.AddDays(-2), DateLastAdWatch = DateTime.Now });
		string[] screens = World.Play(data, TimeTrialToGameOver + ";" + AnotherTimeTrial + ";" + AnotherTimeTrial).Split("\n> ");
		Assert.Contains("dialog: GameOverDialog", screens[7]);
		// The first game over, at level 5, shows currency 4, and the second shows 6. The video ad
		// is printed exactly once, and only after screen 12, the second game over.
		Assert.Contains("GameOverLevel: 5 ", screens[6] + screens[7]);
		Assert.Contains("currency 4 ", screens[7]);
		Assert.Contains("dialog: GameOverDialog", screens[12]);
		Assert.Contains("currency 6 ", screens[12]);
		int shown = Assert.Single(Enumerable.Range(0, screens.Length), i => screens[i].Contains("[ad] video"));
		Assert.True(shown > 12, "the interstitial came before the third game over");

		// A new run on the same data shows 8, which is also the UnlockPoints stored in the file.
		Assert.Contains("currency 8 ", World.Play(data, "screen"));
		Assert.Equal(8, ReadCurrency(data).UnlockPoints);
	}

	[Fact]
	public void RewardedAdPaysOnceAndRotatesTheProvider()
	{
		string data = World.NewData(World.PastTutorial);
		// Seeds a classic save whose all-time highest level is 20.
		File.WriteAllText(Path.Combine(data, "PlayerData.gd"), "{\"classicGameSessionData\":{\"gameModeValue\":0,\"allTimeHighestLevel\":20}}");
		string[] screens = World.Play(data, "press ClassicButton;wait 3;press SelectLevelAdsButton;press SelectLevelAdsButton;press SelectLevelMenuButton;wait 3;press ClassicButton;wait 3;offline;online").Split("\n> ");
		// The first ads press plays a rewarded video and pays 10, shown in both the status line
		// and the dialog. The second press plays nothing and leaves the balance at 10.
		Assert.Contains("[ad] rewardedVideo", screens[3]);
		Assert.Contains("currency 10 ", screens[3]);
		Assert.Contains("Currency: 10 ", screens[3]);
		Assert.DoesNotContain("[ad]", screens[4]);
		Assert.Contains("currency 10 ", screens[4]);
		// The ads button is shown off both after returning to the dialog and after going offline
		// and online again.
		Assert.Contains("SelectLevelAdsButton(off CCCCCC)", screens[8]);
		Assert.Contains("SelectLevelAdsButton(off CCCCCC)", screens[10]);

		CurrencyData currency = ReadCurrency(data);
		Assert.Equal(AdProvider.Chartboost, currency.AdProvider);
		// Moving the last ad watch back one day lets a new rewarded video play through the stored
		// provider. After it, the stored provider has changed.
		currency.DateLastAdWatch = DateTime.Now.AddDays(-1);
		WriteCurrency(data, currency);
		screens = World.Play(data, "press ClassicButton;wait 3;press SelectLevelAdsButton").Split("\n> ");
		Assert.Contains("[ad] chartboost rewarded video", screens[3]);
		Assert.Contains("currency 20 ", screens[3]);
		Assert.Equal(AdProvider.UnityAds, ReadCurrency(data).AdProvider);
	}

	[Fact]
	public void LeaderboardTakesTheLevelAndGivesBackTheBest()
	{
		string data = World.NewData(World.PastTutorial);
		// Seeds the leaderboard store with a classic best of 30.
		File.WriteAllText(Path.Combine(data, "Social.json"), "{\"scores\": {\"GCClassicId\": 30}}");
		string[] screens = World.Play(data, "press LeaderboardButton;" + TimeTrialToGameOver).Split("\n> ");
		// The leaderboard screen shows the stored 30 and reports it. After the time trial game
		// over, its level, 5, is stored under the time trial id.
		Assert.Contains("ClassicText: 30 ", screens[0]);
		Assert.Contains("[leaderboard] GCClassicId 30", screens[1]);
		Assert.Contains("\"GCTimeTrialId\": 5", File.ReadAllText(Path.Combine(data, "Social.json")));
	}

	[Fact]
	public void AchievementIsReportedRewardedAndShownOnce()
	{
		// The prefs mark the tutorial as started and the standard block type as already revealed.
		string prefs = "{\"Tutorial Started\": 1, \"BLOCK TYPE REVEAL - STANDARD\": 1}";
		string data = World.NewData(prefs);
		// Screen 5 answers the second tap. It must show the three-blocks achievement, currency 3,
		// and a report of 100 in Social.json.
		string[] screens = World.Play(data, "swipe left;press ChallengesButton;wait 4;tap 3 1;tap 1 1").Split("\n> ");
		Assert.Contains("AchievementName: Only 3 blocks on the board", screens[5]);
		Assert.Contains("currency 3 ", screens[5]);
		Assert.Contains("\"ACHIEVEMENT_ID_ONLY_THREE_BLOCK_ON_THE_BOARD\": 100", File.ReadAllText(Path.Combine(data, "Social.json")));

		// Only the prefs are reset before the second run, so Social.json and the currency carry
		// over. The achievement is then not shown again, and the balance stays at 3.
		File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), prefs);
		screens = World.Play(data, "swipe left;press ChallengesButton;wait 4;tap 3 1;tap 1 1").Split("\n> ");
		Assert.DoesNotContain("AchievementName", screens[5]);
		Assert.Contains("currency 3 ", screens[5]);
	}
}
