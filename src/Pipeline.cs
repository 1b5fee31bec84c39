/*
 * Lists where a pipeline sits (left or top) and whether its type is random or predefined, with
 * fixed values from zero.
 */
using UnityEngine;

public enum PipelinePosition {
	LEFT		= 0,
	TOP			= 1
}

public enum PipelineType {
	RANDOM		= 0,
	PREDEFINED	= 1
}
