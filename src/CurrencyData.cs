/*
 * Serializable currency state: unlock points, two timestamps and an ad provider. ToString leaves
 * out the provider.
 */
using UnityEngine;
using System;

[Serializable]
public class CurrencyData {

	public int UnlockPoints;
	public DateTime DateLastAdWatch;
	public DateTime DateLastReward;
	public AdProvider AdProvider;

	public CurrencyData() {
	}
	
	public override string ToString()
	{
		string value = string.Empty;
		value += "UnlockPoints: " + UnlockPoints + ", " +
				 "Date_LastAD_Watched: " + DateLastAdWatch + ", " +
				 "Date_Last_Reward: " + DateLastReward;
		return value;
	}

	public void SetUnlockPoints(int value) {
		// Negative values are clamped, so -3 is stored as 0.
		if (value < 0) { value = 0; }
		UnlockPoints = value;
	}
}
