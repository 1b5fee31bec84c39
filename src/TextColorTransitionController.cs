/*
 * Fades a UI Text's color to a target over a duration, or sets it at once when the duration is not
 * positive.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TextColorTransitionController : MonoBehaviour {
    public Text targetGraphic;
    private Color animationColor;
    private float animationDuration;

    public void UpdateColor(Color color, float duration) {
        animationColor = color;
        animationDuration = duration;
        if (targetGraphic == null) {
            targetGraphic = GetComponent<Text>();
        }

        // When inactive, the values are only stored and nothing is applied.
        if (gameObject.activeSelf && isActiveAndEnabled && gameObject.activeInHierarchy) {
            if (animationDuration > 0f) {
                // Stopping by name keeps a single fade running, and the new one starts from the
                // current color.
                StopCoroutine("UpdateColorCoroutine");
                StartCoroutine("UpdateColorCoroutine");
            } else {
                UpdateColorInstant();
            }
        }

    }

    public void UpdateColorInstant() {
        if (targetGraphic == null) {
            targetGraphic = GetComponent<Text>();
        }
        targetGraphic.color = animationColor;
    }

    IEnumerator UpdateColorCoroutine() {
        float elapsedTime = 0f;
        Color startingColor = targetGraphic.color;
        if (animationDuration == -1f) {
            animationDuration = 0.2f;
        }

        while (elapsedTime <= 1) {
            Color newColor = Color.Lerp(startingColor, animationColor, elapsedTime);
            targetGraphic.color = newColor;

            // Progress is normalized: a duration of 0.5 with 0.1 s frames adds 0.2 per frame.
            elapsedTime += Time.deltaTime / animationDuration;
            yield return null;
        }

        // The loop exits once progress passes 1, so this snaps to the exact target.
        targetGraphic.color = animationColor;
    }
}
