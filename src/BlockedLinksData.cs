/*
 * Four flags that mark which sides of a block have blocked links. GenerateBlockedLinks picks that
 * many distinct random sides and sets their flags, and the other methods count or clear the flags.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class BlockedLinksData {
	public bool top;
	public bool left;
	public bool right;
	public bool bottom;

	public BlockedLinksData() {
		
	}

	public void GenerateBlockedLinks(int nrOfLinksBlocked) {
		List<LinkPosition> blockedLinks = new List<LinkPosition>();

		for (int i = 0; i < nrOfLinksBlocked; i++) {
			blockedLinks.Add(GetRandomLinkPosition(blockedLinks));
		}

		// These flags are only ever set here, never cleared, so calling this again adds to any
		// existing blocked links. ClearBlocking resets all four.
		if (blockedLinks.Contains(LinkPosition.TOP)) { top = true; }
		if (blockedLinks.Contains(LinkPosition.LEFT)) { left = true; }
		if (blockedLinks.Contains(LinkPosition.RIGHT)) { right = true; }
		if (blockedLinks.Contains(LinkPosition.BOTTOM)) { bottom = true; }
	}

	private LinkPosition GetRandomLinkPosition(List<LinkPosition> alreadyBlockedLinks) {
		List<LinkPosition> allPossiblepositions = new List<LinkPosition>() { LinkPosition.TOP, LinkPosition.LEFT, LinkPosition.RIGHT, LinkPosition.BOTTOM };

		LinkPosition randomizedPosition = allPossiblepositions[UnityEngine.Random.Range(0, allPossiblepositions.Count)];

		// A side that is already chosen is drawn again recursively, so the picks within one call
		// are distinct. With three sides already taken, this needs four draws on average.
		if (alreadyBlockedLinks.Contains(randomizedPosition) == true) {
			randomizedPosition = GetRandomLinkPosition(alreadyBlockedLinks);
		}

		return randomizedPosition;
	}

	public int GetBlockedLinksCount() {
		int value = 0;

		if (top) { value++; }
		if (left) { value++; }
		if (right) { value++; }
		if (bottom) { value++; }

		return value;
	}

	public void ClearBlocking() {
		top = left = right = bottom = false;
	}

	public string ToString() {
		string value = string.Empty;
		value += "TOP: " + top + ", ";
		value += "LEFT: " + left + ", ";
		value += "RIGHT: " + right + ", ";
		value += "BOTTOM: " + bottom + ", ";
		return value;
	}

}
