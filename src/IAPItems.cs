/*
 * Three purchase tiers offered as in-app items.
 */
using UnityEngine;

public enum IAPItems {
	Tier1 = 0,
	Tier2 = 1,
	Tier3 = 2
}
