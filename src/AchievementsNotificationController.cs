/*
 * Slides an achievement banner up from below the visible area, holds it, slides it back down, and
 * tints its two texts. Awake registers the static instance and works out the hidden and visible
 * positions from the canvas size. ShowNotification fills the texts and restarts the show-hold-hide
 * coroutine. UpdateColor either sets the colour at once or starts a timed fade toward the recorded
 * target.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AchievementsNotificationController : MonoBehaviour {
    /// <summary>
    /// Set in Awake to the last instance that ran Awake; GetInstance returns null before any Awake
    /// has run.
    /// </summary>
    static AchievementsNotificationController instance;

    public Text achievementNameText;
    public Text rewardText;

    public Canvas mainCanvas;

    Color animationColor = new Color();
    float animationDuration;

    /// <summary>
    /// These are static, so the Awake of any instance rewrites them for every instance.
    /// </summary>
    private static Vector3 HIDDEN_POSITION = new Vector3(0, -100f, 0);
    private static Vector3 VISIBLE_POSITION= new Vector3(0, 100f, 0);

    public static AchievementsNotificationController GetInstance() {
        return instance;
    }

    void Awake() {
        instance = this;

        float width = mainCanvas.GetComponent<CanvasScaler>().referenceResolution.x;
        float aspect = Camera.main.aspect;
        // Canvas height in reference units, from the reference width and the camera's width/height
        // ratio; e.g. 1080 wide at aspect 0.5625 gives 1920 high.
        float height = width / aspect;

        // Half the height plus 100 below centre puts the banner fully off-screen. With the 1920
        // example, hidden y is -1060 and visible y is -860, 200 units higher.
        HIDDEN_POSITION.y = (height / 2 + 100) * -1;
        VISIBLE_POSITION.y = HIDDEN_POSITION.y + 200;

        gameObject.GetComponent<RectTransform>().localPosition = HIDDEN_POSITION;
    }

    public void ShowNotification(BaseAchievement achievement) {
        achievementNameText.text = achievement.Name;
        rewardText.text = "+" + achievement.Reward.ToString();

        // A second call replaces the texts immediately and starts the coroutine over, so its
        // hold is timed from the latest notification.
        StopCoroutine("ShowNotificationCoroutine");
        StartCoroutine("ShowNotificationCoroutine");
    }

    private IEnumerator ShowNotificationCoroutine() {
        AnimatorExecutive.AnimatePosition(this, this.gameObject, VISIBLE_POSITION, 0.4f, Ease.EaseOutSine);

        yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(2f);

        AnimatorExecutive.AnimatePosition(this, this.gameObject, HIDDEN_POSITION, 0.3f, Ease.EaseInSine);
    }


    public void UpdateColor(Color color, float duration) {
        animationColor = color;
        animationDuration = duration;

        if (animationDuration > 0) {
            StopCoroutine("UpdateColorCoroutine");
            StartCoroutine("UpdateColorCoroutine");
        }
        else {
            UpdateColorInstant();
        }
    }

    public void UpdateColorInstant() {
        achievementNameText.color = animationColor;
        rewardText.color = animationColor;
    }

    IEnumerator UpdateColorCoroutine() {
        float elapsedTime = 0f;
        Color startingColor = achievementNameText.color;

        if (animationDuration == -1) {
            animationDuration = 0.2f;
        }

        // elapsedTime is a 0–1 progress fraction, not seconds. Each frame adds deltaTime/duration,
        // so a 0.5 s fade at 60 fps takes about 30 frames.
        while (elapsedTime <= 1) {
            Color newColor = Color.Lerp(startingColor, animationColor, elapsedTime);
            achievementNameText.color = newColor;
            rewardText.color = newColor;

            elapsedTime += Time.deltaTime / animationDuration;

            yield return null;
        }

        // The last lerp can stop short of 1, so the target colour is written exactly here.
        achievementNameText.color = animationColor;
        rewardText.color = animationColor;
    }
}
