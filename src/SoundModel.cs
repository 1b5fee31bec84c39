/*
 * Persists the sound on/off setting in PlayerPrefs as 1 or 0, re-reading it on each get and
 * writing through on each set.
 */
using UnityEngine;

public class SoundModel {
	protected static string SoundEnabledKey = "Sound Enabled";
	protected static int _soundEnabled = 1;

	public SoundModel() {}

	public static void RefreshSoundEnabled() {
		if (PlayerPrefs.HasKey (SoundEnabledKey)) {
			_soundEnabled = PlayerPrefs.GetInt (SoundEnabledKey);
		}
		else {
			// The first read saves the default 1, so sound starts enabled.
			PlayerPrefs.SetInt (SoundEnabledKey, _soundEnabled);
		}
	}

	public static bool soundEnabled {
		get {
			RefreshSoundEnabled ();
			// Any stored value other than 1 reads as disabled.
			if (_soundEnabled == 1) {
				return true;
			}
			return false;
		}
		set {
			if (value) {
				_soundEnabled = 1;
			} else {
				_soundEnabled = 0;
			}
			PlayerPrefs.SetInt(SoundEnabledKey, _soundEnabled);
		}
	}
}
