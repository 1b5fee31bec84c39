/*
 * Achievement categories: combo, chain, single block only, and reaching a level.
 */
using UnityEngine;

public enum AchievementType {

	Combo 		= 0,	//0
	Chain 		= 1,	//1
	OnlyBlock 	= 2,	//2
	ReachLevel 	= 3,	//3
}
