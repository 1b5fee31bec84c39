/*
 * Slides one link sprite along a single axis between a hidden and a visible local position: TOP
 * and BOTTOM move y, while LEFT and RIGHT move x. ShowInstant and HideInstant snap to either end.
 * Show and Hide restart a named coroutine that eases toward the target over a duration from
 * AnimationsDurationsModel. Sorting order drops to -2 while hidden or moving and returns to 0 for
 * top and bottom once shown. In the editor outside play mode, Update previews whichever state
 * showInEditor picks.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class BlockLinkController : MonoBehaviour
{
	public bool showInEditor;
	public LinkPosition position;
	public float hiddenPosValue;
	public float visiblePosValue;

	protected void Awake()
	{
		// Starts each link hidden with its sprite off, so nothing shows until Show or ShowInstant
		// runs.
		HideInstant(true);
	}

	protected void Update()
	{
		if(Application.isEditor && !Application.isPlaying)
		{
			if(showInEditor)
			{
				ShowInstant();
			}
			else
			{
				HideInstant(false);
			}
		}
	}

	/// <summary>
	/// Only the axis for this side is moved, and the other axis keeps its current value. Sorting
	/// order is always set to -2, while turning the renderer off is left to the caller's flag.
	/// </summary>
	public void HideInstant(bool disableSprite)
	{
		Vector3 targetPos = transform.localPosition;

		switch(position)
		{
		case LinkPosition.TOP:
			targetPos.y = hiddenPosValue;
			break;
		case LinkPosition.LEFT:
			targetPos.x = hiddenPosValue;
			break;
		case LinkPosition.RIGHT:
			targetPos.x = hiddenPosValue;
			break;
		case LinkPosition.BOTTOM:
			targetPos.y = hiddenPosValue;
			break;
		}

		transform.localPosition = targetPos;

		GetComponent<SpriteRenderer>().sortingOrder = -2;

		if(disableSprite)
		{
			GetComponent<SpriteRenderer>().enabled = false;
		}
	}

	public void Hide()
	{
		// Both coroutines are stopped by name first, so a link switched mid-animation never has
		// two coroutines writing its position in the same frame.
		StopCoroutine("ShowCoroutine");
		StopCoroutine("HideCoroutine");
		StartCoroutine("HideCoroutine");
	}

	public IEnumerator HideCoroutine()
	{
		Vector3 startingPos = transform.localPosition;
		Vector3 finalPos = transform.localPosition;

		if(position == LinkPosition.LEFT || position == LinkPosition.RIGHT)
		{
			GetComponent<SpriteRenderer>().sortingOrder = -2;
		}

		switch(position)
		{
		case LinkPosition.TOP:
			finalPos.y = hiddenPosValue;
			break;
		case LinkPosition.LEFT:
			finalPos.x = hiddenPosValue;
			break;
		case LinkPosition.RIGHT:
			finalPos.x = hiddenPosValue;
			break;
		case LinkPosition.BOTTOM:
			finalPos.y = hiddenPosValue;
			break;
		}

		float elapsedTime = 0;
		// elapsedTime is a 0 to 1 fraction that grows by deltaTime over the duration each frame; a
		// 0.25 s duration at 60 frames per second adds about 0.067 per frame, so the loop runs
		// about 15 frames. It can exit short of 1, so the position is snapped after the loop.
		while (elapsedTime <= 1)
		{
			Vector3 newPos = startingPos;
			newPos.x = Easing.EaseInSine(startingPos.x, finalPos.x, elapsedTime);
			newPos.y = Easing.EaseInSine(startingPos.y, finalPos.y, elapsedTime);
			transform.localPosition = newPos;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.LINK_HIDE;
			yield return null;
		}

		transform.localPosition = finalPos;

		GetComponent<SpriteRenderer>().enabled = false;
	}

	public void ShowInstant()
	{
		GetComponent<SpriteRenderer>().enabled = true;

		Vector3 targetPos = transform.localPosition;

		switch(position)
		{
		case LinkPosition.TOP:
			targetPos.y = visiblePosValue;
			break;
		case LinkPosition.LEFT:
			targetPos.x = visiblePosValue;
			break;
		case LinkPosition.RIGHT:
			targetPos.x = visiblePosValue;
			break;
		case LinkPosition.BOTTOM:
			targetPos.y = visiblePosValue;
			break;
		}

		transform.localPosition = targetPos;
	}

	public void Show()
	{
		StopCoroutine("HideCoroutine");
		StopCoroutine("ShowCoroutine");
		StartCoroutine("ShowCoroutine");
	}

	protected IEnumerator ShowCoroutine()
	{
		GetComponent<SpriteRenderer>().enabled = true;

		if(position == LinkPosition.BOTTOM)
		{
			//remove sortingorder link override to fix the top/bottom being higher than the left/right links
			GetComponent<SpriteRenderer>().sortingOrder = 0;
		}

		Vector3 startingPos = transform.localPosition;
		Vector3 finalPos = transform.localPosition;

		switch(position)
		{
		case LinkPosition.TOP:
			finalPos.y = visiblePosValue;
			break;
		case LinkPosition.LEFT:
			finalPos.x = visiblePosValue;
			break;
		case LinkPosition.RIGHT:
			finalPos.x = visiblePosValue;
			break;
		case LinkPosition.BOTTOM:
			finalPos.y = visiblePosValue;
			break;
		}

		// For BOTTOM the order was just set to 0, but a link that still has to move goes back to
		// -2 until it arrives. A link already at its visible position keeps 0.
		if(Vector3.Distance(startingPos, finalPos) > 0)
		{
			GetComponent<SpriteRenderer>().sortingOrder = -2;
		}

		float elapsedTime = 0;
		while (elapsedTime <= 1)
		{
			Vector3 newPos = startingPos;
			newPos.x = Easing.EaseOutSine(startingPos.x, finalPos.x, elapsedTime);
			newPos.y = Easing.EaseOutSine(startingPos.y, finalPos.y, elapsedTime);
			transform.localPosition = newPos;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.LINK_SHOW;
			yield return null;
		}

		transform.localPosition = finalPos;

		if(position == LinkPosition.BOTTOM || position == LinkPosition.TOP)
		{
			GetComponent<SpriteRenderer>().sortingOrder = 0;
		}
	}
}
