/*
 * How two touches move relative to each other: none, parallel, converging or diverging.
 */
using UnityEngine;

public enum TouchDirection {
	NONE		= 0,
	PARALLEL	= 1,
	CONVERGE 	= 2,
	DIVERGE		= 3,
}
