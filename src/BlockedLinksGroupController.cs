/*
 * Fades four blocked-link sprites, one per side of a block, in and out as their blocked state
 * changes. SetBlockActive compares the incoming flags with the last ones stored and starts a show
 * or hide fade only for sides that changed. Each side's running fade is kept in a dictionary so
 * that a new fade can stop it first. Fades take their color from blockedColor, which ChangeColor
 * replaces.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlockedLinksGroupController : MonoBehaviour
{
	public GameObject topBlockLink;
	public GameObject leftBlockLink;
	public GameObject rightBlockLink;
	public GameObject bottomBlockLink;
	public Color32 blockedColor;

	private BlockedLinksData currentData = new BlockedLinksData();
	private Dictionary<GameObject, Coroutine> fades = new Dictionary<GameObject, Coroutine>();

	private void Awake () 
    {
		// The left link's current sprite color becomes the shared color, overriding any inspector
		// value. The instant hide that follows then zeroes its alpha.
		blockedColor = leftBlockLink.GetComponent<SpriteRenderer>().color;

		HideBlockedLinksInstantly();
	}

	public void SetBlockActive(BlockedLinksData data)
	{
		if(data.top != currentData.top)
		{
			//is different
			if(data.top)
			{
				//was off, needs to be on
				ShowBlockedLink(topBlockLink);
			}
			else
			{
				//Was on, needs to be off
				HideBlockedLink(topBlockLink);
			}
			// The stored flag updates at once, not when the fade ends. If top goes true and then
			// false in consecutive calls, it shows and then hides, and the second call stops the
			// first fade.
			currentData.top = data.top;
		}
		if(data.left != currentData.left)
		{
			//is different
			if(data.left)
			{
				//was off, needs to be on
				ShowBlockedLink(leftBlockLink);
			}
			else
			{
				//Was on, needs to be off
				HideBlockedLink(leftBlockLink);
			}
			currentData.left = data.left;
		}
		if(data.right != currentData.right)
		{
			//is different
			if(data.right)
			{
				//was off, needs to be on
				ShowBlockedLink(rightBlockLink);
			}
			else
			{
				//Was on, needs to be off
				HideBlockedLink(rightBlockLink);
			}
			currentData.right = data.right;
		}
		if(data.bottom != currentData.bottom)
		{
			//is different
			if(data.bottom)
			{
				//was off, needs to be on
				ShowBlockedLink(bottomBlockLink);
			}
			else
			{
				//Was on, needs to be off
				HideBlockedLink(bottomBlockLink);
			}
			currentData.bottom = data.bottom;
		}
	}

	public void HideBlockedLink(GameObject target)
	{
		StopFade(target);
		fades[target] = StartCoroutine(HideBlockedLinkCoroutine(target));
	}

	public IEnumerator HideBlockedLinkCoroutine(GameObject target)
	{
		float elapsedTime = 0;

		// Starts from the sprite's current color, so hiding a link partway through its show fades
		// out from wherever it stopped.
		Color startingColor = target.GetComponent<SpriteRenderer>().color;
		Color finalColor = blockedColor;
		finalColor.a = 0;

		while(elapsedTime <= 1)
		{
			Color newColor = Color.Lerp(startingColor, finalColor, elapsedTime);
			target.GetComponent<SpriteRenderer>().color = newColor;

			// This fade's duration is fixed at 0.2 seconds rather than read from
			// AnimationsDurationsModel.
			elapsedTime += Time.deltaTime / 0.2f;
			yield return null;
		}

		target.GetComponent<SpriteRenderer>().color = finalColor;

		// Once fully transparent, the link is deactivated; ShowBlockedLinkCoroutine reverses this
		// by activating it first.
		target.SetActive(false);

		yield break;
	}

	public void ShowBlockedLink(GameObject target)
	{
		StopFade(target);
		fades[target] = StartCoroutine(ShowBlockedLinkCoroutine(target));
	}

	// A link switched again within its fade stops the earlier fade, which would otherwise finish later.
	private void StopFade(GameObject target)
	{
		if (fades.ContainsKey(target))
		{
			StopCoroutine(fades[target]);
		}
	}

	public IEnumerator ShowBlockedLinkCoroutine(GameObject target)
	{
		// The object is activated before its color is animated. The fade always restarts from
		// fully transparent, whatever color the sprite had.
		target.SetActive(true);

		float elapsedTime = 0;

		Color startingColor = blockedColor;
		startingColor.a = 0;
		target.GetComponent<SpriteRenderer>().color = startingColor;


		Color finalColor = blockedColor;
		finalColor.a = 1;

		while(elapsedTime <= 1)
		{
			Color newColor = Color.Lerp(startingColor, finalColor, elapsedTime);
			target.GetComponent<SpriteRenderer>().color = newColor;

			elapsedTime += Time.deltaTime / AnimationsDurationsModel.BLOCKED_LINK_SHOW;
			yield return null;
		}

		target.GetComponent<SpriteRenderer>().color = finalColor;

		yield break;
	}

	public void HideBlockedLinksInstantly()
	{
		// This writes alpha 0 into blockedColor itself. Show fades still reach full opacity
		// because they set alpha 1 explicitly.
		blockedColor.a = 0;
		leftBlockLink.GetComponent<SpriteRenderer>().color = blockedColor;
		rightBlockLink.GetComponent<SpriteRenderer>().color = blockedColor;
		topBlockLink.GetComponent<SpriteRenderer>().color = blockedColor;
		bottomBlockLink.GetComponent<SpriteRenderer>().color = blockedColor;

		leftBlockLink.SetActive(false);
		rightBlockLink.SetActive(false);
		topBlockLink.SetActive(false);
		bottomBlockLink.SetActive(false);
	}

	public void ChangeColor(Color32 newColor)
	{
		// Fades already running keep the colors they captured at their start, so only fades begun
		// after this call use the new color.
		blockedColor = newColor;

		topBlockLink.GetComponent<SpriteRenderer>().color = newColor;
		leftBlockLink.GetComponent<SpriteRenderer>().color = newColor;
		rightBlockLink.GetComponent<SpriteRenderer>().color = newColor;
		bottomBlockLink.GetComponent<SpriteRenderer>().color = newColor;
	}
}
