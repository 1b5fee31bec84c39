/*
 * Records in PlayerPrefs whether each BlockType has been revealed, using one key per type name,
 * such as "BLOCK TYPE REVEAL - BOMB". Reading an unknown type saves 0, and revealing a type saves
 * 1; nothing here sets it back.
 */
using UnityEngine;

public class BlockTypeModel {

	private static string BLOCK_TYPE_REVEAL_KEY = "BLOCK TYPE REVEAL - ";

	public static bool GetBlockTypeRevealed(BlockType value) {
		string blockKey = BLOCK_TYPE_REVEAL_KEY + value.ToString();
		int keyValue = 0;

		if (PlayerPrefs.HasKey(blockKey)) {
			keyValue = PlayerPrefs.GetInt(blockKey);
		} else {
			PlayerPrefs.SetInt(blockKey, keyValue);
		}

		if (keyValue == 1) {
			return true;
		}
		return false;
	}

	public static void SetBlockTypeRevealed(BlockType value) {
		string blockKey = BLOCK_TYPE_REVEAL_KEY + value.ToString();
		PlayerPrefs.SetInt(blockKey, 1);
	}

}
