/*
 * Moves a coloured mask along a row of page slots and tints both the mask and the title with the
 * colour of the selected slot. Slot x positions are computed once in Awake from this object's
 * width, the padding and the mask width. UpdateIndicatorIndex then restarts MoveIndicator, which
 * eases the mask to its slot while the background gets the negated x.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PageIndicatorContentController : MonoBehaviour {
    public List<Color> colors;

    public RectTransform mask, background;
    public Text titleText;

    private List<float> positions = new List<float>();

    public float padding = 10;

    public int size {
        get { return colors.Count; }
    }

    private int indicatorIndex = -1;
    private float animationDuration = -1;

    void Awake() {
        CalculatePositions();
    }

    /// <summary>
    /// Indexes at or past the count are ignored, and slot positions are not recalculated.
    /// </summary>
    public void UpdateColor(int index, Color value) {
        if (index < colors.Count) {
            colors[index] = value;
        }
    }

    /// <summary>
    /// Spreads the slots across the width minus the padding on both sides, then pulls each one
    /// toward the centre by a multiple of mask width over size - 1. Example: width 420, padding 10,
    /// mask 120 and four colours give diff -2, -1, 1, 2 and positions -120, -26.7, 26.7, 120. The
    /// formula divides by size - 1, so it needs at least two colours.
    /// </summary>
    private void CalculatePositions() {
        positions = new List<float>();

        float totalWidth = GetComponent<RectTransform>().sizeDelta.x;
        float maskWidth = mask.GetComponent<RectTransform>().sizeDelta.x;

        totalWidth -= padding * 2;

        for (int i = 0; i <= (size - 1); ++i) {
            int diff = (i - size / 2) + i / 2;
            float pos = totalWidth * ((float)i / (float)(size - 1));
            pos -= totalWidth / 2;
            pos -= maskWidth / (size - 1) * diff;
            positions.Add(pos);
        }
    }

    /// <summary>
    /// Asking for the same index again is ignored; a duration of -1 makes the move time depend on
    /// distance.
    /// </summary>
    public void UpdateIndicatorIndex(int value, float duration) {
        if (indicatorIndex != value) {
            indicatorIndex = value;

            animationDuration = duration;

            StopCoroutine("MoveIndicator");
            StartCoroutine("MoveIndicator");
        }
    }

    private IEnumerator MoveIndicator() {
        float elapsedTime = 0;

        Vector3 startingMaskPos = mask.GetComponent<RectTransform>().localPosition;
        Vector3 startingBackPos = background.GetComponent<RectTransform>().localPosition;
        Vector3 finalPos = mask.GetComponent<RectTransform>().localPosition;
        finalPos.x = positions[indicatorIndex];

        float diff = Mathf.Abs(finalPos.x - startingMaskPos.x);
        
        // A duration of -1 means 260 units per second, so a 130-unit move takes 0.5 s. A zero
        // distance then gives a zero duration, progress becomes infinite and the loop ends after
        // one frame.
        float duration = animationDuration;
        if (duration == -1) {
            duration = diff / 260;
        }

        Color startingColor = mask.GetComponent<Image>().color;

        // elapsedTime is normalised progress from 0 to 1. The snap after the loop sets exact end
        // values because the last drawn frame can stop short of 1.
        while (elapsedTime <= 1) {
            Vector3 newChargerPos = finalPos;
            Vector3 newBackPos = startingBackPos;

            newChargerPos.x = Easing.EaseOutQuad(startingMaskPos.x, finalPos.x, elapsedTime);
            newBackPos.x = newChargerPos.x * -1;

            mask.GetComponent<RectTransform>().localPosition = newChargerPos;
            background.GetComponent<RectTransform>().localPosition = newBackPos;

            if (mask.GetComponent<Image>().color != colors[indicatorIndex]) {
                Color newColor = Color.Lerp(startingColor, colors[indicatorIndex], elapsedTime);

                mask.GetComponent<Image>().color = newColor;
                titleText.color = newColor;
            }

            elapsedTime += Time.deltaTime / duration;
            yield return null;
        }

        mask.GetComponent<RectTransform>().localPosition = finalPos;
        Vector3 finalBackPos = startingBackPos;
        finalBackPos.x = finalPos.x * -1;
        background.GetComponent<RectTransform>().localPosition = finalBackPos;
        mask.GetComponent<Image>().color = colors[indicatorIndex];
        titleText.color = colors[indicatorIndex];

        yield break;
    }
}
