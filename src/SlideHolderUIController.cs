/*
 * Animates a slide-holder UI element: it scales the whole holder, its charger container and its
 * combo box in and out, raises the charger image to reflect SlideModel's charge, fades the charger
 * color, and plays a short widening deny pulse. Every animation is a coroutine started by name
 * that advances a 0..1 progress by the frame time and snaps to the target at the end. Several
 * Show/Hide methods stop both coroutines of a pair before starting one. Scale-changing coroutines
 * call GameUIManager.CalculateSlideHolder each frame, and that method calls back into UpdateSize
 * and ResetPositions here.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SlideHolderUIController : MonoBehaviour{

	protected static SlideHolderUIController	instance 					= null;

	public Canvas 							parentCanvas					= null;
	public GameObject 						Gameboard						= null;
	public GameObject						Container 						= null;
	public GameObject 						ChargerMask 					= null;
	public GameObject 						Charger							= null;
	public GameObject						ComboBox						= null;

	public Image 							BackgroundImage 				= null;
	public Image 							ChargerImage					= null;

	public AudioSource 						DenyAudioSource					= null;

	/// <summary>
	/// chargeValue is the last charge read from SlideModel; percentage is that charge on a 0..100
	/// scale.
	/// </summary>
	public float 							chargeValue 					= 0f;
	public float 							percentage 						= 0f;

	protected Vector3 						hiddenChargerScale 				= new Vector3(0, 0, 1);
	protected Vector3 						visibleChargerScale 			= new Vector3(1, 1, 1);
	protected Vector3 						hiddenComboBoxScale 			= new Vector3(0f, 0f, 1);
	protected Vector3 						visibleComboBoxScale 			= new Vector3(1f, 1f, 1);
	/// <summary>
	/// The self scales keep z at 10, and the self coroutines animate only x and y.
	/// </summary>
	protected Vector3 						hiddenSelfScale 				= new Vector3(0f, 0f, 10f);
	protected Vector3 						visibleSelfScale 				= new Vector3(1f, 1f, 10f);	

	protected Vector3						chargerPos 						= new Vector3();

	protected bool 							firstLoad 						= false;
	protected Color							transitionChargerColor			= new Color();
	/// <summary>
	/// The flag is static, so only one deny animation plays across all instances, and further
	/// requests are dropped while it is set.
	/// </summary>
	protected static bool 					playingDenyAnimation			= false;

	/// <summary>
	/// The new hide starts from the current scale, so interrupting a show continues from where it
	/// stopped.
	/// </summary>
	public void HideCharger(){
		StopCoroutine("HideChargerCoroutine");
		StopCoroutine("ShowChargerCoroutine");
		StartCoroutine("HideChargerCoroutine");
	}

	public void HideChargerInstant(){

	}

	public IEnumerator HideChargerCoroutine(){
		Vector3 								starting_scale 					= Container.transform.localScale;
		Vector3									final_scale 					= hiddenChargerScale;

		float 									elapsed_time					= 0f;
		// Progress grows by deltaTime / 0.3, so the hide lasts about 0.3 seconds. The last frame
		// can stop short of 1, which is why the target scale is assigned after the loop.
		while (elapsed_time <= 1){
			Vector3 							newScale 						= starting_scale;
			newScale.x							= Easing.EaseInSine(starting_scale.x, final_scale.x, elapsed_time);
			newScale.y							= Easing.EaseInSine(starting_scale.y, final_scale.y, elapsed_time);
			newScale.z							= Easing.EaseInSine(starting_scale.z, final_scale.z, elapsed_time);
			Container.transform.localScale		= newScale;

			elapsed_time 						+= Time.deltaTime / 0.3f;
			yield return null;
		}
		Container.transform.localScale 			= final_scale;

		yield return null;
	}

	public void ShowCharger(){

	}

	public void ShowChargerInstant(){

	}

	public IEnumerator ShowChargerCoroutine(){
		Vector3 								starting_scale 					= Container.transform.localScale;
		Vector3									final_scale 					= visibleChargerScale;

		float 									elapsed_time					= 0f;

		while (elapsed_time <= 1){
			Vector3 							newScale 						= starting_scale;
			newScale.x							= Easing.EaseOutSine(starting_scale.x, final_scale.x, elapsed_time);
			newScale.y							= Easing.EaseOutSine(starting_scale.y, final_scale.y, elapsed_time);
			newScale.z							= Easing.EaseOutSine(starting_scale.z, final_scale.z, elapsed_time);
			Container.transform.localScale		= newScale;
			
			// Relayout follows the container's changing scale on every frame.
			GameUIManager.GetInstance().CalculateSlideHolder();

			elapsed_time 						+= Time.deltaTime / AnimationsDurationsModel.SLIDE_CHARGER_SHOW;
			yield return null;
		}
		Container.transform.localScale 			= final_scale;

		GameUIManager.GetInstance().CalculateSlideHolder();
		ResetPositions();

		// The combo box show step runs only after the charger has finished growing.
		ShowComboBox();

		yield return null;
	}

	
	 

	public void HideComboBox(){
		StopCoroutine("HideComboBoxCoroutine");
		StopCoroutine("ShowComboBoxCoroutine");
	}

	public void HideComboBoxInstant(){

	}

	public IEnumerator HideComboBoxCoroutine(){
		Vector3 								starting_scale 					= ComboBox.transform.localScale;
		Vector3									final_scale 					= hiddenComboBoxScale;
		
		float 									elapsed_time					= 0f;
		while (elapsed_time <= 1){
			Vector3 							newScale 						= starting_scale;
			newScale.x							= Easing.EaseInSine(starting_scale.x, final_scale.x, elapsed_time);
			newScale.y							= Easing.EaseInSine(starting_scale.y, final_scale.y, elapsed_time);
			newScale.z							= Easing.EaseInSine(starting_scale.z, final_scale.z, elapsed_time);
			ComboBox.transform.localScale		= newScale;
			
			// This hide lasts about 0.1 seconds.
			elapsed_time 						+= Time.deltaTime / 0.1f;
			yield return null;
		}
		ComboBox.transform.localScale 			= final_scale;
		
		yield return null;
	}

	public void ShowComboBox(){
		StopCoroutine("HideComboBoxCoroutine");
		StopCoroutine("ShowComboBoxCoroutine");
	}

	public void ShowComboBoxInstant(){

	}

	public IEnumerator ShowComboBoxCoroutine(){
		Vector3 								starting_scale 					= ComboBox.transform.localScale;
		Vector3									final_scale 					= visibleComboBoxScale;
		
		float 									elapsed_time					= 0f;

		while (elapsed_time <= 1){
			Vector3 							newScale 						= starting_scale;
			newScale.x							= Easing.EaseOutSine(starting_scale.x, final_scale.x, elapsed_time);
			newScale.y							= Easing.EaseOutSine(starting_scale.y, final_scale.y, elapsed_time);
			newScale.z							= Easing.EaseOutSine(starting_scale.z, final_scale.z, elapsed_time);
			ComboBox.transform.localScale		= newScale;
			elapsed_time 						+= Time.deltaTime / AnimationsDurationsModel.SLIDE_COMBO_BOX_SHOW;
			yield return null;
		}
		ComboBox.transform.localScale 			= final_scale;
		
		yield return null;
	}

	public void HideSelf(){
		StopCoroutine("HideSelfCoroutine");
		StopCoroutine("ShowSelfCoroutine");
		StartCoroutine("HideSelfCoroutine");
	}

	public void HideSelfInstant(){
		transform.localScale 					= hiddenSelfScale;

		// Relayout happens right away so dependent positions reflect the hidden scale.
		GameUIManager.GetInstance().CalculateSlideHolder();
	}

	public IEnumerator HideSelfCoroutine(){
		Vector3 								starting_scale 					= transform.localScale;
		Vector3									final_scale 					= hiddenSelfScale;

		float 									elapsed_time					= 0f;

		// Only x and y are eased; z stays at the starting value until the final assignment.
		while (elapsed_time <= 1){
			Vector3 							newScale 						= starting_scale;
			newScale.x							= Easing.EaseInSine(starting_scale.x, final_scale.x, elapsed_time);
			newScale.y							= Easing.EaseInSine(starting_scale.y, final_scale.y, elapsed_time);
			transform.localScale				= newScale;
			
			GameUIManager.GetInstance().CalculateSlideHolder();

			elapsed_time 						+= Time.deltaTime / 0.3f;
			yield return null;
		}

		transform.localScale 					= final_scale;
		
		yield return null;
	}

	public void ShowSelf(){
		StopCoroutine("HideSelfCoroutine");
		StopCoroutine("ShowSelfCoroutine");
		StartCoroutine("ShowSelfCoroutine");
	}

	public void ShowSelfInstant(){
		transform.localScale 					= visibleSelfScale;
	}

	public IEnumerator ShowSelfCoroutine(){
		Vector3 								starting_scale 					= transform.localScale;
		Vector3									final_scale 					= visibleSelfScale;
		
		float 									elapsed_time					= 0f;
		
		while (elapsed_time <= 1){
			Vector3 							newScale 						= starting_scale;
			newScale.x							= Easing.EaseOutSine(starting_scale.x, final_scale.x, elapsed_time);
			newScale.y							= Easing.EaseOutSine(starting_scale.y, final_scale.y, elapsed_time);
			transform.localScale				= newScale;
			
			GameUIManager.GetInstance().CalculateSlideHolder();

			elapsed_time 						+= Time.deltaTime / AnimationsDurationsModel.SLIDE_HOLDER_SHOW;
			yield return null;
		}

		// Layout is recomputed before the final scale is snapped, so it reflects the last animated
		// frame.
		GameUIManager.GetInstance().CalculateSlideHolder();
		transform.localScale 					= final_scale;
		
		yield return null;
	}

	// --------------------------------------------------------------------

	void Awake(){
		instance							= this;

		// Order matters here: ResetPositions needs the mask size, and HideSelfInstant reaches
		// GameUIManager through its instance, so that manager must already be awake.
		ResetPositions();

		HideSelfInstant();
		HideChargerInstant();
		HideComboBoxInstant();
	}

	public static SlideHolderUIController GetInstance(){
		return instance;
	}

	/// <summary>
	/// The net effect places the charger one mask height below its origin, which is the empty
	/// position that UpdateCharger also uses for 0 percent.
	/// </summary>
	public void ResetPositions(){
		chargerPos							= Charger.GetComponent<RectTransform>().localPosition;
		Vector2 							sizeDelta							= ChargerMask.GetComponent<RectTransform>().sizeDelta;
		chargerPos.y						= sizeDelta.y * 0.5f + sizeDelta.y;
		chargerPos.y						= sizeDelta.y * -1;
		Charger.GetComponent<RectTransform>().localPosition = chargerPos;
	}
	
	public void UpdateSize(Vector3 holderSize){

		// Only x and y of holderSize are kept; the charger image and its mask both take the
		// holder's full size.
		Vector2 							newSize 							= holderSize;

		ChargerImage.GetComponent<RectTransform>().sizeDelta = newSize;
		ChargerMask.GetComponent<RectTransform>().sizeDelta = newSize;

		// The charger takes the color of the session's highest-level block, but only in play mode
		// and only when that block has a color.
		BlockColor 							highestBlockColor 					= GameModel.gameSession.GetHighestLevelBlock().GetBlockColor();
		if (highestBlockColor != null){
			if (Application.isPlaying) {
				UpdateColor(highestBlockColor.GetUnityColor());
			}
		}

	}

	public void UpdateCharger(bool initialLoad = false){
		firstLoad 							= initialLoad;

		// Recomputes when the model value changed, when it is 0, or when it equals the maximum, so
		// empty and full states are reapplied even if unchanged.
		if (chargeValue != SlideModel.chargeValue || chargeValue == 0 || chargeValue == SlideModel.GetMaxCharge()){

			chargeValue 						= SlideModel.chargeValue;					
			if (chargeValue > 0){
				// For example, a charge of 30 with a maximum of 120 gives 25.
				percentage						= chargeValue * 100 / SlideModel.GetMaxCharge();	
			}else{
				percentage						= 0;
			}
			
			Vector2 							backgroud_size 						= ChargerMask.GetComponent<RectTransform>().sizeDelta;
			
			chargerPos 							= ChargerImage.GetComponent<RectTransform>().localPosition;
			// A 0% fill sits one mask height below the origin and 100% sits at 0. With 25% and a
			// mask 200 high, y = 0.25 * 200 - 200 = -150. The target is kept in chargerPos for the
			// coroutine.
			chargerPos.y 						= percentage / 100f * backgroud_size.y - backgroud_size.y;

			StopCoroutine("UpdateChargerCoroutine");
			StartCoroutine("UpdateChargerCoroutine");

		}
		
	}

	protected IEnumerator UpdateChargerCoroutine(){
		float 									elapsed_time 						= 0;
		
		Vector3 								starting_charger_pos 				= ChargerImage.GetComponent<RectTransform>().localPosition;
		Vector3 								final_charger_pos 					= chargerPos;
		
		float 									diff  								= Mathf.Abs(final_charger_pos.y - starting_charger_pos.y);

		// Duration scales with the distance at 240 units per second, clamped to 0.2..1.6 seconds,
		// so a move of 150 takes 0.625 seconds. On first load it instead grows with the board
		// size: a size of 8 gives 0.02 * 8 + 0.3 = 0.46 seconds.
		float 									duration							= diff / 240f;
		if (duration < 0.2f){
			duration							= 0.2f;
		}
		if (duration > 1.6f){
			duration							= 1.6f;
		}
		if (firstLoad){
			duration 							= 0.02f * GameBoardController.GetInstance().GetSize();
			duration 							+= 0.3f;
		}

		while (elapsed_time <= 1){
			Vector3 							newChargerPos 						= final_charger_pos;
			newChargerPos.y						= Easing.EaseInSine(starting_charger_pos.y, final_charger_pos.y, elapsed_time);
			
			ChargerImage.GetComponent<RectTransform>().localPosition = newChargerPos;
			
			elapsed_time 						+= Time.deltaTime / duration;
			yield return null;
		}
		// The final position is rounded to a whole canvas unit.
		final_charger_pos.y						= Mathf.Round(final_charger_pos.y);
		ChargerImage.GetComponent<RectTransform>().localPosition = final_charger_pos;
		
	}
	
	public void UpdateColor(Color newColor){
		transitionChargerColor					= newColor;
		
		// The fade restarts only when the requested color differs from the current one, so
		// repeated calls with the same color leave a running fade alone.
		if (transitionChargerColor != ChargerImage.color){
			StopCoroutine("UpdateColorCoroutine");
			StartCoroutine("UpdateColorCoroutine");
			
		}
	}
	
	protected IEnumerator UpdateColorCoroutine(){
		float 									elapsed_time						= 0;
		
		Color 									startingBackColor					= ChargerImage.color;
		
		// Unlike the other coroutines, elapsed_time counts seconds here. The lerp starts from the
		// color captured when the coroutine began, and the target color is assigned exactly at the
		// end.
		while (elapsed_time < AnimationsDurationsModel.SLIDE_CHARGER_COLOR){
			if (ChargerImage.color != transitionChargerColor){
				Color 							newColor							= Color.Lerp(startingBackColor, transitionChargerColor, elapsed_time / AnimationsDurationsModel.SLIDE_CHARGER_COLOR);
				ChargerImage.color 				= newColor;
			}
			elapsed_time 						+= Time.deltaTime;
			yield return null;
		}
		
		ChargerImage.color 						= transitionChargerColor;
	}

	/// <summary>
	/// The coroutine runs on the static instance, so this needs an awakened controller.
	/// </summary>
	public static void AnimateDenySlide(){
		if (playingDenyAnimation == false){
			instance.StartCoroutine("AnimateDenyCoroutine");
		}
	}

	protected IEnumerator AnimateDenyCoroutine(){
		// The flag is set first so that calls made while the sound and scaling run are ignored.
		playingDenyAnimation 					= true;

		// Stopping first restarts the deny sound from the beginning when it is still playing.
		DenyAudioSource.Stop();

		if (SoundModel.soundEnabled){
			DenyAudioSource.Play();
		}

		Vector3 								starting_scale 						= GetComponent<RectTransform>().localScale;		
		// The first phase widens x to 1.1 with EaseOutSine. The second phase returns x and y to 1
		// with EaseInSine. z is preserved in both.
		Vector3									final_scale 						= new Vector3(1.1f, 1f, starting_scale.z);

		float 									elapsed_time						= 0f;		
		while (elapsed_time <= 1){
			Vector3 							newScale 							= starting_scale;
			newScale.x								= Easing.EaseOutSine(starting_scale.x, final_scale.x, elapsed_time);
			GetComponent<RectTransform>().localScale = newScale;
			elapsed_time 							+= Time.deltaTime / AnimationsDurationsModel.SLIDE_CHARGER_DENY;
			yield return null;
		}
		GetComponent<RectTransform>().localScale = final_scale;


		starting_scale 							= GetComponent<RectTransform>().localScale;		
		final_scale 							= new Vector3(1f, 1f, starting_scale.z);

		elapsed_time 							= 0f;		
		while (elapsed_time <= 1){
			Vector3 							newScale 							= starting_scale;
			newScale.x								= Easing.EaseInSine(starting_scale.x, final_scale.x, elapsed_time);
			newScale.y								= Easing.EaseInSine(starting_scale.y, final_scale.y, elapsed_time);
			GetComponent<RectTransform>().localScale = newScale;
			elapsed_time 							+= Time.deltaTime / AnimationsDurationsModel.SLIDE_CHARGER_DENY;
			yield return null;
		}
		GetComponent<RectTransform>().localScale = final_scale;

		// The flag stays set during this extra wait, which spaces out repeated deny animations.
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.5f);

		playingDenyAnimation 					= false;

	}

	
}
