/*
 * Drives a level-selection dialog whose buttons, texts and top block are shown or hidden by
 * scaling each one between zero and full size. Awake stores the component as the static instance
 * returned by GetInstance and collapses every element, so the dialog starts invisible. Show and
 * ShowInstant first have the top block reload its data, then grow the elements either in timed
 * waves or all at once; Hide and HideInstant reverse this. Start loads stored game data for the
 * current game mode.
 */
using UnityEngine;
using System.Collections;

public class SelectLevelDialogController : MonoBehaviour
{
		protected static SelectLevelDialogController instance;
		private int currentListLevel;
		public SelectLevelTopBlockController selectLevelTopBlockController;
		public GameObject levelNameText;
		public GameObject quoteText;
		public GameObject leaderboardButton;
		public GameObject menuButton;
		public GameObject shopButton;
		public GameObject adsButton;
		public GameObject previousMilestoneButton;
		public GameObject nextMilestoneButton;
		public GameObject levelCostHolder;
		public GameObject currencyHolder;

		/// <summary>
		/// Z stays 1 in both states, so only X and Y shrink to zero; the element collapses to
		/// nothing without a degenerate Z scale.
		/// </summary>
		protected Vector3 hiddenObjectScale = new Vector3 (0, 0, 1);
		protected Vector3 visibleObjectScale = new Vector3 (1, 1, 1);

		// Call this to begin animating off the screen
		public void Hide(){
			// Both coroutines are stopped first so a show and a hide never run at once and fight
			// over the same scales.
			StopCoroutine ("HideCoroutine");
			StopCoroutine ("ShowCoroutine");
			StartCoroutine ("HideCoroutine");
		}

		// Call this to hide gameObjects
		public void HideInstant(){					
			leaderboardButton.transform.localScale = hiddenObjectScale;
			menuButton.transform.localScale = hiddenObjectScale;
			shopButton.transform.localScale = hiddenObjectScale;
			adsButton.transform.localScale = hiddenObjectScale;
			levelNameText.transform.localScale = hiddenObjectScale;
			currencyHolder.transform.localScale = hiddenObjectScale;
			quoteText.transform.localScale = hiddenObjectScale;
			levelCostHolder.transform.localScale = hiddenObjectScale;
			selectLevelTopBlockController.gameObject.transform.localScale = hiddenObjectScale;
			previousMilestoneButton.transform.localScale = hiddenObjectScale;
			nextMilestoneButton.transform.localScale = hiddenObjectScale;
		}

		// Call this to begin animating onto the screen
		public void Show(){
			// Data is reloaded before any element grows, so the top block never appears with stale
			// content.
			selectLevelTopBlockController.LoadData ();
			StopCoroutine ("HideCoroutine");
			StopCoroutine ("ShowCoroutine");
			StartCoroutine ("ShowCoroutine");
		}

		public void ShowInstant(){
			selectLevelTopBlockController.LoadData ();			
			leaderboardButton.transform.localScale = visibleObjectScale;
			menuButton.transform.localScale = visibleObjectScale;
			shopButton.transform.localScale = visibleObjectScale;
			adsButton.transform.localScale = visibleObjectScale;
			levelNameText.transform.localScale = visibleObjectScale;
			currencyHolder.transform.localScale = visibleObjectScale;
			quoteText.transform.localScale = visibleObjectScale;
			levelCostHolder.transform.localScale = visibleObjectScale;
			selectLevelTopBlockController.gameObject.transform.localScale = visibleObjectScale;
			previousMilestoneButton.transform.localScale = visibleObjectScale;
			nextMilestoneButton.transform.localScale = visibleObjectScale;
		}

		/// <summary>
		/// Elements appear in waves separated by waits requested as 0.2: four buttons, then name
		/// and currency, then quote and cost, then the top block over 0.4, then the milestone
		/// buttons. If each wait lasts 0.2 seconds, the waves start at 0, 0.2, 0.4, 0.6 and 0.8,
		/// and the top block finishes at 1.0.
		/// </summary>
		private IEnumerator ShowCoroutine(){			
			AnimatorExecutive.AnimateScale (this, leaderboardButton, visibleObjectScale, 0.2f, Ease.EaseOutSine);
			AnimatorExecutive.AnimateScale (this, menuButton, visibleObjectScale, 0.2f, Ease.EaseOutSine);
			AnimatorExecutive.AnimateScale (this, shopButton, visibleObjectScale, 0.2f, Ease.EaseOutSine);
			AnimatorExecutive.AnimateScale (this, adsButton, visibleObjectScale, 0.2f, Ease.EaseOutSine);
			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue( 0.2f );
			AnimatorExecutive.AnimateScale (this, levelNameText, visibleObjectScale, 0.2f, Ease.EaseOutSine);
			AnimatorExecutive.AnimateScale (this, currencyHolder, visibleObjectScale, 0.2f, Ease.EaseOutSine);
			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue( 0.2f );
			AnimatorExecutive.AnimateScale (this, quoteText, visibleObjectScale, 0.2f, Ease.EaseOutSine);
			AnimatorExecutive.AnimateScale (this, levelCostHolder, visibleObjectScale, 0.2f, Ease.EaseOutSine);
			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue( 0.2f );
			AnimatorExecutive.AnimateScale (this, selectLevelTopBlockController.gameObject, visibleObjectScale, 0.4f, Ease.EaseOutSine);
			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue( 0.2f );
			AnimatorExecutive.AnimateScale (this, previousMilestoneButton, visibleObjectScale, 0.2f, Ease.EaseOutSine);
			AnimatorExecutive.AnimateScale (this, nextMilestoneButton, visibleObjectScale, 0.2f, Ease.EaseOutSine);
			// This last wait only keeps the coroutine alive briefly after the final wave starts.
			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue( 0.2f );
		}

		void Awake(){
				// A later Awake on another instance would overwrite this static reference.
				instance = this;
				HideInstant ();
		}

		void Start(){			
			// Start runs after every Awake, so this load follows the initial collapse.
			StorageManager.LoadGameData(GameModel.gameModeData.mode);
		}

		public static SelectLevelDialogController GetInstance(){
				return instance;
		}
}
