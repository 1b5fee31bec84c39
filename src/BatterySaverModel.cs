/*
 * Saves a battery-saver on/off flag in PlayerPrefs as 0 or 1 and sets the frame rate to match: 30
 * when it is on and 60 when it is off. Each read of the flag reloads it from PlayerPrefs, and
 * setting it saves the value and applies the frame rate at once.
 */
using UnityEngine;

public class BatterySaverModel {

	static int batterySaverOn_FrameRate = 30;
	static int batterySaverOff_FrameRate = 60;

	static int _batterySaverEnabled;

	static string BatterySaverEnabledKey = "Battery Saver Enabled";

	public BatterySaverModel() {

	}

	/// <summary>
	/// Loads the saved value into the cache, or on first run saves the cached default of 0 so the
	/// key exists.
	/// </summary>
	public static void RefreshBatterySaverEnabled() {
		if (PlayerPrefs.HasKey(BatterySaverEnabledKey)) {
			_batterySaverEnabled = PlayerPrefs.GetInt(BatterySaverEnabledKey);
		} else {
			PlayerPrefs.SetInt(BatterySaverEnabledKey, _batterySaverEnabled);
		}
	}

	public static bool batterySaverEnabled {
		get {
			RefreshBatterySaverEnabled();
			if (_batterySaverEnabled == 1) { return true; }
			return false;
		}
		set {
			if (value == true) {
				_batterySaverEnabled = 1;
			} else {
				_batterySaverEnabled = 0;
			}
			PlayerPrefs.SetInt(BatterySaverEnabledKey, _batterySaverEnabled);
			UpdateFrameRate();
		}
	}

	public static void CheckBatterySaver() {
		RefreshBatterySaverEnabled();
		UpdateFrameRate();
	}

	public static void UpdateFrameRate() {
		if (batterySaverEnabled == true) {
			// vSync is turned off so that targetFrameRate takes effect, because Unity follows
			// vSync instead while it is on.
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = batterySaverOn_FrameRate;
		} else {
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = batterySaverOff_FrameRate;
		}
	}

}
