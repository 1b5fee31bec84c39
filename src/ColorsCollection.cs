/*
 * A serializable wrapper for a list of BlockColor entries, empty by default.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]

public class ColorsCollection {
	public List<BlockColor> Colors = new List<BlockColor>();
	public ColorsCollection() {}
}
