/*
 * Keeps a target colour for a button Image and applies it at once or as a timed fade, unless the
 * block flag is set. Start takes the current scheme's empty-block colour when the services and the
 * scheme manager exist. Every path lazily fetches the Image from the same GameObject when no
 * targetGraphic is assigned.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ButtonColorTransitionController : MonoBehaviour {
    public Image targetGraphic;
    public bool blockColorChange = false;
    Color animationColor = new Color();
    float animationDuration;

    void Start() {
        if(ServicesFramework.GetInstance() == null || ServicesFramework.GetInstance().GetUISchemeManager() == null) {
            return;
        }

        animationColor = ColorsModel.HexToColor(ServicesFramework.GetInstance().GetUISchemeManager().currentScheme.EmptyBlockColorHex);
        UpdateColorInstant(animationColor);
    }

    public void UpdateColor(Color color, float duration) {
        // Recorded before the block check, so a colour requested while blocked is the one restored
        // after unblocking.
        animationColor = color;

        if (blockColorChange) {
            return;
        }

        animationColor = color;
        animationDuration = duration;

        if (targetGraphic == null) {
            targetGraphic = GetComponent<Image>();
        }

        // Unity can't start a coroutine on an inactive object. An inactive button only records the
        // colour, and the next UpdateColorInstant() applies it.
        if (this.gameObject.activeSelf && this.isActiveAndEnabled && this.gameObject.activeInHierarchy) {
            if(animationDuration > 0) {
                StopCoroutine("UpdateColorCoroutine");
                StartCoroutine("UpdateColorCoroutine");
            }
            else {
                UpdateColorInstant(color);
            }
        }
    }

    public void UpdateColorInstant() {
        if (blockColorChange) {
            return;
        }

        if (targetGraphic == null) {
            targetGraphic = GetComponent<Image>();
        }
        targetGraphic.color = animationColor;
    }

    public void UpdateColorInstant(Color color) {
        animationColor = color;
        UpdateColorInstant();
    }

    /// <summary>
    /// Blocks further changes and tints the Image at once, stopping a running fade. The recorded
    /// colour stays, so the next unblocked UpdateColorInstant() brings it back.
    /// </summary>
    public void BlockWithColor(Color color) {
        StopCoroutine("UpdateColorCoroutine");
        blockColorChange = true;

        if (targetGraphic == null) {
            targetGraphic = GetComponent<Image>();
        }
        targetGraphic.color = color;
    }

    IEnumerator UpdateColorCoroutine() {
        float elapsedTime = 0f;
        Color startingColor = targetGraphic.color;

        if (animationDuration == -1) {
            animationDuration = 0.2f;
        }

        // Progress runs from 0 to 1, advancing deltaTime/animationDuration per frame. The target
        // is set exactly after the loop, since the last step can fall short of 1.
        while (elapsedTime <= 1) {
            Color newColor = Color.Lerp(startingColor, animationColor, elapsedTime);
            targetGraphic.color = newColor;
            elapsedTime += Time.deltaTime / animationDuration;

            yield return null;
        }

        targetGraphic.color = animationColor;
    }
}
