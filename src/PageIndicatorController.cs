/*
 * Animates one page indicator dot between a passive state at normal size and an active state at
 * 130 % size, blending its Image colour at the same time. Activate and Deactivate flip the active
 * flag at once, cancel any running transition, and start the matching coroutine only when the
 * colour is not already at its target. animationDuration is shared by all three coroutines; -1
 * stands for the default from AnimationsDurationsModel, and the coroutines overwrite the field
 * with that default.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
 
public class PageIndicatorController : MonoBehaviour {
    public Color passiveColor;
    public Color activeColor;

    public bool active;

    protected Vector3 passiveScale = new Vector3(1, 1, 1);
    protected Vector3 activeScale = new Vector3(1.3f, 1.3f, 1);
    protected float animationDuration;

    /// <summary>
    /// Calls made while already active do nothing. If the colour already matches activeColor no
    /// coroutine starts, so the scale is left as it is.
    /// </summary>
    public void Activate(float duration) {
        if (active) {
            return;
        }

        animationDuration = duration;
        active = true;

        StopCoroutine("ActivateCoroutine");
        StopCoroutine("DeactivateCoroutine");

        if (GetComponent<Image>().color != activeColor) {
            StartCoroutine("ActivateCoroutine");
        }
    }   

    /// <summary>
    /// Blends to the new colour only when active; an inactive dot just stores it for its next
    /// activation.
    /// </summary>
    public void UpdateActiveColor(Color newColor) {
        activeColor = newColor;

        if (active) {
            StartCoroutine(UpdateActiveColorCoroutine());
        }
    }

    public void UpdateActiveColorInstant(Color newColor) {
        activeColor = newColor;

        if (active) {
            GetComponent<Image>().color = activeColor;
        }
    }

    /// <summary>
    /// Uses whatever duration the last Activate or Deactivate set.
    /// </summary>
    private IEnumerator UpdateActiveColorCoroutine() {
        float elapsedTime = 0;

        Color startingColor = GetComponent<Image>().color;

        if (animationDuration == -1) {
            animationDuration = AnimationsDurationsModel.PAGE_INDICATOR_COLOR_CHANGE;
        }

        // Progress advances by deltaTime over duration each frame. At 0.25 s and 60 frames per
        // second that is about 0.067 per frame, so roughly 15 frames, after which the colour is
        // snapped to its target.
        while (elapsedTime <= 1) {
            Color newColor = Color.Lerp(startingColor, activeColor, elapsedTime);
            GetComponent<Image>().color = newColor;

            elapsedTime += Time.deltaTime / animationDuration;
            yield return null;
        }

        GetComponent<Image>().color = activeColor;

        yield break;
    }

    private IEnumerator ActivateCoroutine() {
        float elapsedTime = 0;

        Color startingColor = GetComponent<Image>().color;
        Vector3 startingScale = transform.localScale;

        Vector3 finalAnimateScale = activeScale;

        if (animationDuration == -1) {
            animationDuration = AnimationsDurationsModel.PAGE_INDICATOR_COLOR_CHANGE;
        }

        while (elapsedTime <= 1) {
            Vector3 newScale = finalAnimateScale;

            // Only x and y are eased; z comes from the target scale.
            newScale.x = Easing.EaseOutSine(startingScale.x, finalAnimateScale.x, elapsedTime);
            newScale.y = Easing.EaseOutSine(startingScale.y, finalAnimateScale.y, elapsedTime);

            transform.localScale = newScale;

            Color newColor = Color.Lerp(startingColor, activeColor, elapsedTime);
            GetComponent<Image>().color = newColor;

            elapsedTime += Time.deltaTime / animationDuration;
            yield return null;
        }

        transform.localScale = finalAnimateScale;
        GetComponent<Image>().color = activeColor;

        active = true;

        yield break;
    }

    /// <summary>
    /// Mirror of Activate: returns the dot to passiveColor and passiveScale, and calls made while
    /// already passive do nothing.
    /// </summary>
    public void Deactivate(float duration) {
        if (!active) {
            return;
        }

        animationDuration = duration;
        active = false;

        StopCoroutine("ActivateCoroutine");
        StopCoroutine("DeactivateCoroutine");

        if (GetComponent<Image>().color != passiveColor) {
            StartCoroutine("DeactivateCoroutine");
        }
    }

    private IEnumerator DeactivateCoroutine() {
        float elapsedTime = 0;

        Color startingColor = GetComponent<Image>().color;
        Vector3 startingScale = transform.localScale;

        Vector3 finalAnimateScale = passiveScale;

        if (animationDuration == -1) {
            animationDuration = AnimationsDurationsModel.PAGE_INDICATOR_COLOR_CHANGE;
        }

        while (elapsedTime <= 1) {
            Vector3 newScale = finalAnimateScale;

            newScale.x = Easing.EaseOutSine(startingScale.x, finalAnimateScale.x, elapsedTime);
            newScale.y = Easing.EaseOutSine(startingScale.y, finalAnimateScale.y, elapsedTime);

            transform.localScale = newScale;

            Color newColor = Color.Lerp(startingColor, passiveColor, elapsedTime);
            GetComponent<Image>().color = newColor;

            elapsedTime += Time.deltaTime / animationDuration;
            yield return null;
        }

        transform.localScale = finalAnimateScale;
        GetComponent<Image>().color = passiveColor;

        active = false;
        
        yield break;
    }
}
