/*
 * Loads challenges as JSON text assets from a Resources folder and keeps them sorted by index. It
 * also saves the highest unlocked challenge number in PlayerPrefs, starting at 1, and reading
 * activeChallenge reloads that number each time.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChallengesModel {

	private const string CHALLENGE_ACTIVE_KEY = "Challenge ACTIVE";
	public const string CHALLENGES_FILES_PATH = "Challenges/";

	protected static List<ChallengeGameData> challengesList;

	private static int _activeChallenge = 1;

	public ChallengesModel() {
	}

	public static void RefreshActiveChallenge() {
		if (PlayerPrefs.HasKey(CHALLENGE_ACTIVE_KEY)) {
			_activeChallenge = PlayerPrefs.GetInt(CHALLENGE_ACTIVE_KEY);
		} else {
			PlayerPrefs.SetInt(CHALLENGE_ACTIVE_KEY, _activeChallenge);
		}
	}

	public static int activeChallenge {
		get {
			RefreshActiveChallenge();
			return _activeChallenge;
		}
		set {
			_activeChallenge = value;

			PlayerPrefs.SetInt(CHALLENGE_ACTIVE_KEY, _activeChallenge);
		}
	}

	public static void UpdateActiveChallenge(int value) {
		// Only ever raises the stored value, so replaying an earlier challenge never lowers
		// progress.
		if (value > activeChallenge) {
			activeChallenge = value;
		}
	}

	public static void ClearList() {
		challengesList = new List<ChallengeGameData>();
	}

	public static void ReadChallenges() {
		TextAsset[] bundles = Resources.LoadAll<TextAsset>(CHALLENGES_FILES_PATH);

		// The list is replaced after the assets load. Each parsed asset goes through AddChallenge,
		// which sorts after every insert, so the final list is in index order.
		ClearList();

		foreach (TextAsset bundle in bundles) {
			ChallengeGameData challengeData = JsonUtility.FromJson<ChallengeGameData>(bundle.text);
			AddChallenge(challengeData);
		}
	}

	public static void AddChallenge(ChallengeGameData challengeGameData) {
		if (challengesList == null) {
			ClearList();
		}

		challengesList.Add(challengeGameData);
		challengesList.Sort ((a, b) => a.index.CompareTo(b.index));
	}

	public static List<ChallengeGameData> GetList() {
		if (challengesList == null) {
			ClearList();
		}

		return challengesList;
	}

	/// <summary>
	/// Returns the challenge whose index is one higher than the current one, or null if there is
	/// none. The list must already exist, built by ReadChallenges, AddChallenge or GetList.
	/// </summary>
	public static ChallengeGameData GetNextChallenge(ChallengeGameData currentChallenge) {
		ChallengeGameData returnValue = null;

		foreach(ChallengeGameData count in challengesList) {
			if (count.index == currentChallenge.index + 1) {
				returnValue = count;
				break;
			}
		}

		return returnValue;
	}

}
