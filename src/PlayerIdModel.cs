/*
 * Gives the player a numeric ID stored in PlayerPrefs: the first lookup generates a random one and
 * saves it, and every later call reads it back.
 */
using UnityEngine;

public class PlayerIdModel {
    protected static string PlayerIdKey = "PlayerID";
	protected static int playerID;

	public static void RefreshPlayerID() {
		if (PlayerPrefs.HasKey (PlayerIdKey)) {
			playerID = PlayerPrefs.GetInt (PlayerIdKey);
		}
		else {
				playerID = CreateRandomID ();
				PlayerPrefs.SetInt (PlayerIdKey, playerID);
		}
	}

	public static int GetPlayerID() {
		RefreshPlayerID ();
		return playerID;
	}

	protected static int CreateRandomID() {
        // The integer upper bound is exclusive, giving 10000 to 99998.
        return Random.Range(10000, 99999);
	}
}
