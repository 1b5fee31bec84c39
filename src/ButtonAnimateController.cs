/*
 * Animates a UI element between a hidden and a visible local scale, either instantly or over time
 * through coroutines. Awake snaps to the startup state. Show and Hide each stop any running
 * animation before starting the new one, so only one runs at a time, and a reversal begins from
 * whatever scale the element has at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButtonAnimateController : MonoBehaviour {

	public bool visibleAtStartup = false;
    /// <summary>
    /// By default the hidden state collapses only the x axis to zero, so the element shrinks
    /// horizontally rather than vanishing in place.
    /// </summary>
    public Vector3 hiddenScale = new Vector3(0, 1, 1);
    public Vector3 visibleScale = new Vector3(1, 1, 1);

    // Use this for initialization
    void Awake () {
		if (visibleAtStartup) {
			ShowInstant();
		}
		else {
			HideInstant();
		}
	}

	public void Hide() {
		StopCoroutine ("HideCoroutine");
		StopCoroutine ("ShowCoroutine");

		// Unity cannot start a coroutine on an inactive object, so an inactive element keeps its
		// current scale.
		if (this.gameObject.activeSelf) {
			StartCoroutine ("HideCoroutine");
		}
	}

	public void HideInstant() {
		this.transform.localScale = hiddenScale;
	}
	
	public IEnumerator HideCoroutine() {
        Vector3 startingScale = transform.localScale;
        Vector3 finalScale = hiddenScale;
        float elapsedTime = 0.0f;

        // elapsedTime is normalized progress from 0 to 1; if BUTTON_SHOW_HIDE were 0.25 seconds at
        // 60 fps, each frame would add about 0.067, giving roughly 15 frames.
        while (elapsedTime <= 1.0) {
            Vector3 newScale = startingScale;
            newScale.x = Easing.EaseInSine(startingScale.x, finalScale.x, elapsedTime);
            newScale.y = Easing.EaseInSine(startingScale.y, finalScale.y, elapsedTime);
            newScale.z = Easing.EaseInSine(startingScale.z, finalScale.z, elapsedTime);
            transform.localScale = newScale;
            elapsedTime += Time.deltaTime / AnimationsDurationsModel.BUTTON_SHOW_HIDE;
            yield return null;
        }
        // The last loop pass can stop short of exactly 1, so the target scale is assigned outright
        // to end precisely on it.
        transform.localScale = finalScale;
		yield return null;
	}

	public void Show() {
		StopCoroutine("HideCoroutine");
		StopCoroutine ("ShowCoroutine");
		if (this.gameObject.activeSelf) {
			StartCoroutine ("ShowCoroutine");
		}
	}

	public void ShowInstant() {
		this.transform.localScale = visibleScale;
	}
	
	public IEnumerator ShowCoroutine() {
        Vector3 startingScale = transform.localScale;
        Vector3 finalScale = visibleScale;
        float elapsedTime = 0.0f;

        while (elapsedTime <= 1.0) {
            Vector3 newScale = startingScale;
            newScale.x = Easing.EaseOutSine(startingScale.x, finalScale.x, elapsedTime);
            newScale.y = Easing.EaseOutSine(startingScale.y, finalScale.y, elapsedTime);
            newScale.z = Easing.EaseOutSine(startingScale.z, finalScale.z, elapsedTime);
            transform.localScale = newScale;
            elapsedTime += Time.deltaTime / AnimationsDurationsModel.BUTTON_SHOW_HIDE;
            yield return null;
        }
        transform.localScale = finalScale;
		yield return null;
	}
}
