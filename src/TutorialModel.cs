/*
 * Persists whether the tutorial has been started in PlayerPrefs as 1 or 0, re-reading it on each
 * get and writing through on each set.
 */
using UnityEngine;

public class TutorialModel {
    protected static string TUTORIAL_STARTED_KEY = "Tutorial Started";
    protected static int _tutorialStarted;

	public TutorialModel() {}

	public static void RefreshTutorialStarted() {
		if (PlayerPrefs.HasKey (TUTORIAL_STARTED_KEY)) {
			_tutorialStarted = PlayerPrefs.GetInt (TUTORIAL_STARTED_KEY);
		}
		else {
			// The first read saves 0, so the tutorial counts as not started until set.
			PlayerPrefs.SetInt (TUTORIAL_STARTED_KEY, _tutorialStarted);
		}
	}

	public static bool tutorialStarted {
		get {
			RefreshTutorialStarted ();
			// Any stored value other than 1 reads as not started.
			if (_tutorialStarted == 1) {
				return true;
			}
			return false;
		}
		set {
			if (value) {
				_tutorialStarted = 1;
			} else {
				_tutorialStarted = 0;
			}
			PlayerPrefs.SetInt(TUTORIAL_STARTED_KEY, _tutorialStarted);
		}
	}
}
