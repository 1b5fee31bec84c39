/*
 * Declares two multiplier constants, 0.5 and 2, and nothing else.
 */
using UnityEngine;

public class CurrencyModel {

	public const float GAME_OVER_LEVEL_REWARD_MULTIPLIER = 0.5f;

	public const float SELECT_LEVEL_COST_MULTIPLIER = 2;

	public CurrencyModel() {
		
	}

}
