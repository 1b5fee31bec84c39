/*
 * Two press states for a block element's button, up or down.
 */
using UnityEngine;

public enum BlockElementButtonState {
	UP		= 0,
	DOWN	= 1,
}
