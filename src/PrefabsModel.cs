/*
 * Path constants naming the game board and block element prefabs.
 */
using UnityEngine;

public class PrefabsModel {
	public PrefabsModel() {}
	public const string GameBoard = "Prefabs/Chromatique/Gameboard";
	public const string BlockElement = "Prefabs/Chromatique/BlockElement";
}
