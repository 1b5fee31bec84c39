/*
 * Kinds of block on the board, with NULL meaning no block.
 */
using UnityEngine;

public enum BlockType {
	STANDARD		= 0,
	WHITE			= 1,
	OBSTACLE		= 2,
	HEAVY			= 3,
	BOMB			= 4,
	NOVA			= 5,
	NULL			= 6,
}
