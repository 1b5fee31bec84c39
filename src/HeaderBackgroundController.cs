/*
 * Scales a header background in and out on x and y, keeping z. Show and Hide cancel any running
 * animation and start one that eases from the current scale, so reversing mid-animation continues
 * from where it stopped.
 */
using UnityEngine;
using System.Collections;

public class HeaderBackgroundController : MonoBehaviour {
	
	protected static HeaderBackgroundController instance;

	protected Vector3 hiddenScale = new Vector3(0, 0, 1);
	protected Vector3 visibleScale = new Vector3(1, 1, 1);

	void Awake() {
		// Starts collapsed at zero x and y scale.
		instance = this;
		HideInstant();
	}
	
	public static HeaderBackgroundController GetInstance() {
		return instance;
	}
	
	
	public void Hide() {
		// Stopping by string name matches the string-started coroutines, so only one animation
		// runs at a time.
		StopCoroutine("HideCoroutine");
		StopCoroutine("ShowCoroutine");
		StartCoroutine("HideCoroutine");
	}

	public void HideInstant() {
		transform.localScale = hiddenScale;
	}

	public IEnumerator HideCoroutine() {
		Vector3 startingScale = transform.localScale;
		Vector3 finalScale = hiddenScale;
		float elapsedTime = 0;
		while (elapsedTime <= 1f) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInSine(startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseInSine(startingScale.y, finalScale.y, elapsedTime);

			transform.localScale = newScale;

			// Progress runs 0 to 1; dividing by 0.30 makes hiding last 0.30 seconds, about 18
			// frames at 60 fps.
			elapsedTime += Time.deltaTime / 0.30f;
			yield return null;
		}
		// The last eased step may fall short of 1, so the scale snaps exactly to the target.
		transform.localScale = finalScale;
		yield return null;
	}

	public void Show() {
		StopCoroutine("HideCoroutine");
		StopCoroutine("ShowCoroutine");
		StartCoroutine("ShowCoroutine");
	}

	public void ShowInstant() {
		transform.localScale = visibleScale;
	}

	public IEnumerator ShowCoroutine() {
		Vector3 startingScale = transform.localScale;
		Vector3 finalScale = visibleScale;
		float elapsedTime = 0;
		while (elapsedTime <= 1f) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseOutSine(startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseOutSine(startingScale.y, finalScale.y, elapsedTime);
			
			transform.localScale = newScale;
			
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.HEADER_BACKGROUND_SHOW;
			yield return null;
		}
		transform.localScale = finalScale;
		yield return null;
	}
}
