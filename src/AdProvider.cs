/*
 * Ad networks the game can pick from; EnumEnd equals the count of real providers.
 */
using UnityEngine;

public enum AdProvider {
	UnityAds		= 0,
	Chartboost		= 1,
	EnumEnd			= 2
}
