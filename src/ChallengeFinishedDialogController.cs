/*
 * Drives the panel shown after a challenge is completed: UpdateUI looks up the following challenge
 * and colors the widgets from it, or greys out and disables the next-challenge button when there
 * is none. ShowCoroutine pops the elements in stages through AnimatorExecutive, then, for a
 * challenge whose completed flag is false, counts up the rewards and adds currency through
 * GameManager. Hide does not animate back; it closes the dialog through AnimatingDialogController
 * and calls GameManager.PreGame. nextChallenge is state shared by UpdateUI and ShowCoroutine,
 * which both set it, and NextChallenge, which moves it into GameModel and restarts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ChallengeFinishedDialogController : MonoBehaviour
{

	protected static ChallengeFinishedDialogController instance;

	public GameObject restartButton;
	public GameObject menuButton;


	public Text nextChallengeText;

	public GameObject nextChallengeButton;

	public GameObject nextChallengeGoalHolder;
	public Image nextChallengeGoalImage;
	public Text nextChallengeGoalText;

	public Text rewardsText;
	public Text currencyText;

	public GameObject rewardsHolder;
	public GameObject currencyHolder;

	/// <summary>
	/// Null when ChallengesModel returns no challenge after the current one; then the goal holder
	/// is not grown and UpdateUI makes the next button non-interactable.
	/// </summary>
	public ChallengeGameData nextChallenge;

	protected Vector3 hiddenObjectScale = new Vector3 (0, 0, 1);
	protected Vector3 visibleObjectScale = new Vector3 (1, 1, 1);


	public void Hide ()
	{
		// Both names are stopped because coroutines started by string can only be stopped by
		// string, and a running show must not keep scaling after a hide begins.
		StopCoroutine ( "HideCoroutine");
		StopCoroutine ( "ShowCoroutine");
		StartCoroutine ( "HideCoroutine");
	}

	public void HideInstant ()
	{
		restartButton.transform.localScale = hiddenObjectScale;
		menuButton.transform.localScale = hiddenObjectScale;
		nextChallengeText.transform.localScale = hiddenObjectScale;
		nextChallengeButton.transform.localScale = hiddenObjectScale;
		nextChallengeGoalHolder.transform.localScale = hiddenObjectScale;
		rewardsHolder.transform.localScale = hiddenObjectScale;
		currencyHolder.transform.localScale = hiddenObjectScale;
	}

	/// <summary>
	/// No scaling happens here: the dialog is closed at once through HideImmediately,
	/// GameManager.PreGame is called with 0.2, and the coroutine ends on the next frame.
	/// </summary>
	public IEnumerator HideCoroutine ()
	{
		GetComponent<AnimatingDialogController>().HideImmediately();
		GameManager.GetInstance ().PreGame(0.2f);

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
		restartButton.transform.localScale = visibleObjectScale;
		menuButton.transform.localScale = visibleObjectScale;
		nextChallengeText.transform.localScale = visibleObjectScale;
		nextChallengeButton.transform.localScale = visibleObjectScale;
		nextChallengeGoalHolder.transform.localScale = visibleObjectScale;
		rewardsHolder.transform.localScale = visibleObjectScale;
		currencyHolder.transform.localScale = visibleObjectScale;
	}

	/// <summary>
	/// Recomputes nextChallenge from the active mode, so the goal-holder decision below matches the
	/// current data even if UpdateUI was not called first.
	/// </summary>
	public IEnumerator ShowCoroutine ()
	{
		ChallengeGameData modeData = GameModel.gameModeData as ChallengeGameData;

		this.nextChallenge = ChallengesModel.GetNextChallenge (modeData);


		Debug.Log ("Challenge finished: " + modeData);

			
		// AnimateScale calls are not yielded, so both buttons animate together and the waits that
		// follow set the pace: 0.2 for the animation plus a 0.1 gap.
		AnimatorExecutive.AnimateScale (this, restartButton, visibleObjectScale, 0.2f, Ease.EaseOutSine);
		AnimatorExecutive.AnimateScale (this, menuButton, visibleObjectScale, 0.2f, Ease.EaseOutSine);
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.2f);
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.1f);


		AnimatorExecutive.AnimateScale (this, nextChallengeText.gameObject, visibleObjectScale, 0.2f, Ease.EaseOutSine);
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.2f);
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.1f);


		// Overshoots to 1.1 over 0.3 and waits that out, then settles to 1 over 0.1; the settle is
		// not awaited, so the goal holder starts while it is still running.
		AnimatorExecutive.AnimateScale (this, nextChallengeButton, visibleObjectScale * 1.1f, 0.3f, Ease.EaseOutSine);
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.3f);
		AnimatorExecutive.AnimateScale (this, nextChallengeButton, visibleObjectScale, 0.1f, Ease.EaseInSine);

		if (nextChallenge != null) {
			AnimatorExecutive.AnimateScale (this, nextChallengeGoalHolder, visibleObjectScale, 0.1f, Ease.EaseOutSine);
			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.1f);
		}

		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.1f);

		// Rewards appear only while modeData.completed is false; otherwise only the currency
		// holder grows.
		if (!modeData.completed) {
			AnimatorExecutive.AnimateScale (this, rewardsHolder, visibleObjectScale, 0.2f, Ease.EaseOutSine);
		}
		AnimatorExecutive.AnimateScale (this, currencyHolder, visibleObjectScale, 0.2f, Ease.EaseOutSine);


		// Add rewards/currency
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.4f);

		if (!modeData.completed) {
			// Waits for the reward count-up to finish before adding end-game currency, so the
			// currency change comes after the visible count.
			yield return StartCoroutine (rewardsHolder.GetComponent<RewardHolderController> ().CountingAnimateTextCoroutine ());
			GameManager.GetInstance ().AddEndGameCurrency ();
		}

		yield return null;
	}

	protected void Awake ()
	{
		ChallengeFinishedDialogController.instance = this;
		HideInstant ();
	}

	public static ChallengeFinishedDialogController GetInstance ()
	{
		return ChallengeFinishedDialogController.instance;
	}

	public void NextChallenge ()
	{
		// Swaps the stored next challenge into GameModel before Restart, so the restart plays it
		// instead of the one just finished.
		GameModel.gameModeData = nextChallenge;
		GameManager.GetInstance ().Restart();
	}

	/// <summary>
	/// With no next challenge, widgets take the current challenge's block color and the next button
	/// gets the scheme's disabled color; otherwise they take the next challenge's colors and goal.
	/// </summary>
	public void UpdateUI ()
	{
		ChallengeGameData modeData = GameModel.gameModeData as ChallengeGameData;
		BlockColor levelBlockColor = ColorsModel.GetBlockColorByLevel (modeData.index);
		Color levelColor = levelBlockColor.GetUnityColor();
		this.nextChallenge = ChallengesModel.GetNextChallenge (modeData);
		if (nextChallenge == null) {
			nextChallengeText.text = modeData.index + " " + levelBlockColor.FullName;
			nextChallengeText.color = levelColor;
			rewardsText.text = modeData.rewardsUnlockPoints.ToString ();
			rewardsText.color = levelColor;
			restartButton.GetComponent<ButtonColorTransitionController> ().UpdateColorInstant( modeData.GetBlockColor().GetUnityColor() );
			menuButton.GetComponent<ButtonColorTransitionController> ().UpdateColorInstant( modeData.GetBlockColor().GetUnityColor() );
			nextChallengeText.text = modeData.GetBlockColor().GetFullNameWithLevelRichText (40);
			nextChallengeText.color = modeData.GetBlockColor ().GetUnityColor ();
			// The disabled color comes from the active UI scheme as hex text and is converted by
			// ColorsModel.HexToColor.
			nextChallengeButton.GetComponent<ButtonColorTransitionController> ().UpdateColorInstant(ColorsModel.HexToColor(ServicesFramework.GetInstance().GetUISchemeManager().currentScheme.DisabledButtonColorHex));
			nextChallengeButton.GetComponent<Button> ().interactable = false;
			rewardsText.text = modeData.rewardsUnlockPoints.ToString ();
			rewardsText.color = modeData.GetBlockColor ().GetUnityColor ();
			currencyText.color = modeData.GetBlockColor ().GetUnityColor ();
		} else {
			restartButton.GetComponent<ButtonColorTransitionController> ().UpdateColorInstant( nextChallenge.GetBlockColor().GetUnityColor() );
			menuButton.GetComponent<ButtonColorTransitionController> ().UpdateColorInstant(nextChallenge.GetBlockColor().GetUnityColor());
			nextChallengeText.text = nextChallenge.GetBlockColor().GetFullNameWithLevelRichText (40);
			nextChallengeText.color = nextChallenge.GetBlockColor ().GetUnityColor (); 
			nextChallengeButton.GetComponent<ButtonColorTransitionController> ().UpdateColorInstant(ColorsModel.GetColorByLevel(nextChallenge.index));
			nextChallengeButton.GetComponent<Button> ().interactable = true;

			nextChallengeGoalImage.color = nextChallenge.GetGoalColor ().GetUnityColor ();
			nextChallengeGoalText.color = nextChallenge.GetGoalColor ().GetUnityColor ();
			nextChallengeGoalText.text = nextChallenge.GetGoalColor().GetFullNameWithLevelRichText (40);
			// The points shown belong to the challenge just played, while the colors come from the
			// next one.
			rewardsText.text = modeData.rewardsUnlockPoints.ToString ();
			rewardsText.color = nextChallenge.GetBlockColor ().GetUnityColor ();
			currencyText.color = nextChallenge.GetBlockColor ().GetUnityColor ();

		}
		// The unlock-point balance is read when UpdateUI runs; ShowCoroutine does not refresh this
		// text.
		currencyText.text = ServicesFramework.GetInstance ().GetCurrencyManager ().GetUnlockPoints ().ToString ();
	}

}
