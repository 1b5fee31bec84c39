/*
 * Drives the panel shown when a challenge is failed: it fills texts and colors from the current
 * challenge data and scales its elements between a flattened hidden scale and unit scale. Awake
 * registers the component as the static instance and collapses the animated elements at once, so
 * the panel starts hidden until Show runs. Show and Hide each stop both animation coroutines by
 * name before starting their own, so only one sequence drives the scales at a time. Each stage
 * eases from the element's current scale, so a sequence started midway through another continues
 * from wherever the elements were left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeFailedDialogController : MonoBehaviour
{

	/// <summary>
	/// Set by Awake and returned by GetInstance; if several copies wake in a scene, the last one to
	/// run Awake is the one returned.
	/// </summary>
	protected static ChallengeFailedDialogController instance;

	public Text titleText;
	public Button menuButton;
	public Button restartButton;
	public Image menuButtonImage;
	public Image restartButtonImage;
	public Text rewardsText;
	public GameObject goalHolder;
	public Image goalImage;
	public Text goalText;
	/// <summary>
	/// Z stays 1 so hidden elements are flattened on x and y only; the eased z therefore runs from
	/// the start value to 1.
	/// </summary>
	protected Vector3 hiddenObjectScale = new Vector3 (0, 0, 1);
	protected Vector3 visibleObjectScale = new Vector3 (1, 1, 1);


	public void Hide ()
	{
		// A coroutine started with a string name can only be stopped by that name, so both names
		// are stopped; otherwise a running ShowCoroutine would keep growing elements while
		// HideCoroutine shrinks them.
		StopCoroutine ( "HideCoroutine");
		StopCoroutine ( "ShowCoroutine");
		StartCoroutine ( "HideCoroutine");
	}

	/// <summary>
	/// Snaps every animated element to hiddenObjectScale in a single frame, with no easing.
	/// </summary>
	public void HideInstant ()
	{
		titleText.transform.localScale = hiddenObjectScale;
		menuButton.transform.localScale = hiddenObjectScale;
		restartButton.transform.localScale = hiddenObjectScale;
		rewardsText.transform.localScale = hiddenObjectScale;
		goalHolder.transform.localScale = hiddenObjectScale;
	}

	/// <summary>
	/// Shrinks in three stages of about 0.2 s each: the title, then rewards text and goal holder
	/// together, then both buttons together. The second and third stages take their starting scale
	/// only from rewardsText and restartButton and apply it to the partner as well.
	/// </summary>
	public IEnumerator HideCoroutine ()
	{
		Vector3 startingScale = titleText.transform.localScale;
		Vector3 finalObjectScale = hiddenObjectScale;
		float elapsedTime = 0.0f;
		// elapsedTime is a 0 to 1 progress value: dividing deltaTime by 0.2 makes it reach 1 after
		// 0.2 s, so at 60 fps each frame adds about 0.0167 / 0.2 = 0.083 and the loop runs about
		// 12 frames. The last step can stop short of 1, which is why the final scale is assigned
		// after the loop.
		while (elapsedTime <= 1.0f) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInQuad (startingScale.x, finalObjectScale.x, elapsedTime);
			newScale.y = Easing.EaseInQuad (startingScale.y, finalObjectScale.y, elapsedTime);
			newScale.z = Easing.EaseInQuad (startingScale.z, finalObjectScale.z, elapsedTime);
			titleText.transform.localScale = newScale;
			elapsedTime += Time.deltaTime / 0.2f;
			yield return null;
		}
		titleText.transform.localScale = finalObjectScale;
		startingScale = rewardsText.transform.localScale;
		finalObjectScale = hiddenObjectScale;
		elapsedTime = 0.0f;
		while (elapsedTime <= 1.0f) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInQuad (startingScale.x, finalObjectScale.x, elapsedTime);
			newScale.y = Easing.EaseInQuad (startingScale.y, finalObjectScale.y, elapsedTime);
			newScale.z = Easing.EaseInQuad (startingScale.z, finalObjectScale.z, elapsedTime);
			rewardsText.transform.localScale = newScale;
			// goalHolder copies the scale eased from rewardsText's start rather than easing from
			// its own.
			goalHolder.transform.localScale = newScale;
			elapsedTime += Time.deltaTime / 0.2f;
			yield return null;
		}
		rewardsText.transform.localScale = finalObjectScale;
		goalHolder.transform.localScale = finalObjectScale;
		startingScale = restartButton.transform.localScale;
		finalObjectScale = hiddenObjectScale;
		elapsedTime = 0.0f;
		while (elapsedTime <= 1.0f) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInQuad (startingScale.x, finalObjectScale.x, elapsedTime);
			newScale.y = Easing.EaseInQuad (startingScale.y, finalObjectScale.y, elapsedTime);
			newScale.z = Easing.EaseInQuad (startingScale.z, finalObjectScale.z, elapsedTime);
			restartButton.transform.localScale = newScale;
			menuButton.transform.localScale = newScale;
			elapsedTime += Time.deltaTime / 0.2f;
			yield return null;
		}
		restartButton.transform.localScale = finalObjectScale;
		menuButton.transform.localScale = finalObjectScale;
		yield return null;
	}

	public void Show ()
	{
		StopCoroutine ( "HideCoroutine");
		StopCoroutine ( "ShowCoroutine");
		StartCoroutine ( "ShowCoroutine");
	}

	public void ShowInstant ()
	{
		titleText.transform.localScale = visibleObjectScale;
		menuButton.transform.localScale = visibleObjectScale;
		restartButton.transform.localScale = visibleObjectScale;
		rewardsText.transform.localScale = visibleObjectScale;
		goalHolder.transform.localScale = visibleObjectScale;
	}

	/// <summary>
	/// Grows the title, the menu button, the restart button and the goal holder one after another,
	/// with a pause between stages. rewardsText is not scaled in this sequence; only ShowInstant
	/// sets it visible.
	/// </summary>
	public IEnumerator ShowCoroutine ()
	{
		Vector3 startingScale = titleText.transform.localScale;
		Vector3 finalObjectScale = visibleObjectScale;
		float elapsedTime = 0.0f;
		while (elapsedTime <= 1.0f) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseOutSine (startingScale.x, finalObjectScale.x, elapsedTime);
			newScale.y = Easing.EaseOutSine (startingScale.y, finalObjectScale.y, elapsedTime);
			newScale.z = Easing.EaseOutSine (startingScale.z, finalObjectScale.z, elapsedTime);
			titleText.transform.localScale = newScale;
			elapsedTime += Time.deltaTime / 0.2f;
			yield return null;
		}
		titleText.transform.localScale = finalObjectScale;
		// Yielding the returned object pauses the coroutine before the next stage; the length is
		// whatever AnimationsDurationsModel builds from 0.1.
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.1f);


		startingScale = menuButton.transform.localScale;
		finalObjectScale = visibleObjectScale;
		elapsedTime = 0.0f;
		while (elapsedTime <= 1.0f) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseOutSine (startingScale.x, finalObjectScale.x, elapsedTime);
			newScale.y = Easing.EaseOutSine (startingScale.y, finalObjectScale.y, elapsedTime);
			newScale.z = Easing.EaseOutSine (startingScale.z, finalObjectScale.z, elapsedTime);
			menuButton.transform.localScale = newScale;
			elapsedTime += Time.deltaTime / 0.2f;
			yield return null;
		}
		menuButton.transform.localScale = finalObjectScale;
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.1f);
		startingScale = restartButton.transform.localScale;
		// The restart button overshoots to 1.1 over about 0.2 s, then settles back to 1 over about
		// 0.1 s (divisor 0.1 below) with EaseInSine, giving a short pop.
		finalObjectScale = visibleObjectScale * 1.1f;
		elapsedTime = 0.0f;
		while (elapsedTime <= 1.0f) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseOutSine (startingScale.x, finalObjectScale.x, elapsedTime);
			newScale.y = Easing.EaseOutSine (startingScale.y, finalObjectScale.y, elapsedTime);
			newScale.z = Easing.EaseOutSine (startingScale.z, finalObjectScale.z, elapsedTime);
			restartButton.transform.localScale = newScale;
			elapsedTime += Time.deltaTime / 0.2f;
			yield return null;
		}
		restartButton.transform.localScale = finalObjectScale;
		// Reads back the 1.1 scale just assigned, so the settle stage starts exactly at the
		// overshoot.
		startingScale = restartButton.transform.localScale;
		finalObjectScale = visibleObjectScale;
		elapsedTime = 0.0f;
		while (elapsedTime <= 1.0f) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInSine (startingScale.x, finalObjectScale.x, elapsedTime);
			newScale.y = Easing.EaseInSine (startingScale.y, finalObjectScale.y, elapsedTime);
			newScale.z = Easing.EaseInSine (startingScale.z, finalObjectScale.z, elapsedTime);
			restartButton.transform.localScale = newScale;
			elapsedTime += Time.deltaTime / 0.1f;
			yield return null;
		}
		restartButton.transform.localScale = finalObjectScale;
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.1f);
		startingScale = goalHolder.transform.localScale;
		finalObjectScale = visibleObjectScale;
		elapsedTime = 0.0f;
		while (elapsedTime <= 1.0f) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseOutSine (startingScale.x, finalObjectScale.x, elapsedTime);
			newScale.y = Easing.EaseOutSine (startingScale.y, finalObjectScale.y, elapsedTime);
			newScale.z = Easing.EaseOutSine (startingScale.z, finalObjectScale.z, elapsedTime);
			goalHolder.transform.localScale = newScale;
			elapsedTime += Time.deltaTime / 0.2f;
			yield return null;
		}
		goalHolder.transform.localScale = finalObjectScale;
		yield break;
	}

	/// <summary>
	/// Registers the static instance and collapses the elements, so nothing shows at full size
	/// before the first Show.
	/// </summary>
	protected void Awake ()
	{
		ChallengeFailedDialogController.instance = this;
		HideInstant ();
	}

	public static ChallengeFailedDialogController GetInstance ()
	{
		return ChallengeFailedDialogController.instance;
	}

	/// <summary>
	/// The as cast yields null when the active mode is not a ChallengeGameData, and reading
	/// modeData.index would then throw, so this must only run while a challenge is active. Title
	/// and buttons take the level color from modeData.index; the goal image and text take the goal
	/// color.
	/// </summary>
	public void UpdateUI ()
	{
		ChallengeGameData modeData = GameModel.gameModeData as ChallengeGameData;
		Color levelColor = ColorsModel.GetColorByLevel (modeData.index);
		titleText.text = modeData.GetBlockColor().GetFullNameWithLevelRichText (40);

		titleText.color = levelColor;


		goalImage.color = modeData.GetGoalColor ().GetUnityColor ();
		goalText.color = modeData.GetGoalColor ().GetUnityColor ();
		goalText.text = modeData.GetGoalColor().GetFullNameWithLevelRichText (40);

		menuButtonImage.GetComponent<Image> ().color = levelColor;
		restartButtonImage.GetComponent<Image> ().color = levelColor;

		rewardsText.text = "Points: " + modeData.rewardsUnlockPoints.ToString ();
	}

	/// <summary>
	/// Sets only a subset of what UpdateUI sets: title color, rewards text and the color of
	/// restartButton's own Image rather than restartButtonImage, then ends after one frame.
	/// </summary>
	public IEnumerator UpdateUICoroutine ()
	{
		ChallengeGameData modeData = GameModel.gameModeData as ChallengeGameData;
		Color levelColor = ColorsModel.GetColorByLevel (modeData.index);

		titleText.color = levelColor;

		restartButton.GetComponent<Image> ().color = levelColor;

		rewardsText.text = "Points: " + modeData.rewardsUnlockPoints.ToString ();
		yield return null;
	}
}
