/*
 * Lifecycle states of a board block element, from preparing to active.
 */
using UnityEngine;

public enum BlockElementState {
	PREPARING	= 0,
	EMPTY		= 1,
	PASSIVE		= 2,
	ACTIVE		= 3
}
