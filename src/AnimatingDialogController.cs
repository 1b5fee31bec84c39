/*
 * Moves a dialog between a shown layout, where its anchors fill the parent, and a hidden one,
 * where its anchors sit one parent-height above. Awake hides it. In the editor outside play mode,
 * ExecuteInEditMode lets Update snap it to the state showInEditor asks for. During play, Show and
 * Hide stop the opposite coroutine and restart their own. Each coroutine eases every anchor
 * component from its current value, so a move interrupted halfway reverses from where it stood.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class AnimatingDialogController : MonoBehaviour {
    /// <summary>
    /// Read only while the editor is not playing; it has no effect at runtime.
    /// </summary>
    public bool showInEditor; // in editor mode
    
    public bool useSlideAnimation;
    /// <summary>
    /// Seconds for one show or hide move. A value of 0 makes the progress step infinite, so the
    /// move ends after one frame at its final anchors.
    /// </summary>
    [Range(0f,1f)]
    public float animationDuration = 0.4f;

    protected void Awake() {
        HideImmediately();
    }

    protected void Update() {
        if(Application.isEditor && !Application.isPlaying) {
            if (showInEditor) {
                ShowImmediately();
            }
            else {
                HideImmediately();
            }
        }
    }

    public void ShowImmediately() {
        // Both anchors are rewritten only when neither y already matches the shown value; if just
        // one matches, nothing changes.
        if (GetComponent<RectTransform>().anchorMin.y != 0) {
            if (GetComponent<RectTransform>().anchorMax.y != 1) {
                GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
                GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
            }
        }
    }

    public void HideImmediately() {
        // Same rule for the hidden values (0,1)–(1,2), which put the dialog's bottom edge at the
        // parent's top edge.
        if (GetComponent<RectTransform>().anchorMin.y != 1) {
            if (GetComponent<RectTransform>().anchorMax.y != 2) {
                GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
                GetComponent<RectTransform>().anchorMax = new Vector2(1, 2);
            }
        }
    }

    public void Show() {
        // A running hide is stopped and a running show restarted.
        StopCoroutine("AnimateHideMove");
        StopCoroutine("AnimateShowMove");
        StartCoroutine("AnimateShowMove");
    }

    protected IEnumerator AnimateShowMove() {
        Vector2 startingAnchorMin = GetComponent<RectTransform>().anchorMin;
        Vector2 startingAnchorMax = GetComponent<RectTransform>().anchorMax;

        Vector2 finalAnchorMin = new Vector2(0, 0);
        Vector2 finalAnchorMax = new Vector2(1, 1);
        
        float elapsedTime = 0f;

        while (elapsedTime <= 1) {
            // The Vector3 takes the Vector2 implicitly; z is dropped again when the value is
            // assigned back to the anchor.
            Vector3 newAnchorMin = startingAnchorMin;
            newAnchorMin.x = Easing.EaseOutSine(startingAnchorMin.x, finalAnchorMin.x, elapsedTime);
            newAnchorMin.y = Easing.EaseOutSine(startingAnchorMin.y, finalAnchorMin.y, elapsedTime);

            Vector3 newAnchorMax = startingAnchorMax;
            newAnchorMax.x = Easing.EaseOutSine(startingAnchorMax.x, finalAnchorMax.x, elapsedTime);
            newAnchorMax.y = Easing.EaseOutSine(startingAnchorMax.y, finalAnchorMax.y, elapsedTime);

            GetComponent<RectTransform>().anchorMin = newAnchorMin;
            GetComponent<RectTransform>().anchorMax = newAnchorMax;

            // elapsedTime is a 0–1 progress fraction: each frame adds deltaTime/animationDuration,
            // so 0.4 s at 60 fps is about 24 frames.
            elapsedTime += Time.deltaTime / animationDuration;

            yield return null;
        }

        // The loop can end short of 1, so the exact target anchors are written after it.
        GetComponent<RectTransform>().anchorMin = finalAnchorMin;
        GetComponent<RectTransform>().anchorMax = finalAnchorMax;

        yield return null; 
    }

    public void Hide() {
        StopCoroutine("AnimateShowMove");
        StopCoroutine("AnimateHideMove");
        StartCoroutine("AnimateHideMove");
    }

    protected IEnumerator AnimateHideMove() {
        Vector2 startingAnchorMin = GetComponent<RectTransform>().anchorMin;
        Vector2 startingAnchorMax = GetComponent<RectTransform>().anchorMax;

        Vector2 finalAnchorMin = new Vector2(0, 1);
        Vector2 finalAnchorMax = new Vector2(1, 2);

        float elapsedTime = 0f;

        while (elapsedTime <= 1) {
            Vector3 newAnchorMin = startingAnchorMin;
            // Hiding uses ease-in, where showing uses ease-out.
            newAnchorMin.x = Easing.EaseInSine(startingAnchorMin.x, finalAnchorMin.x, elapsedTime);
            newAnchorMin.y = Easing.EaseInSine(startingAnchorMin.y, finalAnchorMin.y, elapsedTime);

            Vector3 newAnchorMax = startingAnchorMax;
            newAnchorMax.x = Easing.EaseInSine(startingAnchorMax.x, finalAnchorMax.x, elapsedTime);
            newAnchorMax.y = Easing.EaseInSine(startingAnchorMax.y, finalAnchorMax.y, elapsedTime);

            GetComponent<RectTransform>().anchorMin = newAnchorMin;
            GetComponent<RectTransform>().anchorMax = newAnchorMax;

            elapsedTime += Time.deltaTime / animationDuration;

            yield return null;
        }

        GetComponent<RectTransform>().anchorMin = finalAnchorMin;
        GetComponent<RectTransform>().anchorMax = finalAnchorMax;

        yield return null;
    }
}
