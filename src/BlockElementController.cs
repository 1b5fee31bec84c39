/*
 * Runs one cell of the block board as a Unity component. It holds the cell's BlockData, works out
 * a display state from its level and neighbours, and animates scale, colour and links as that
 * state changes. SetData and CheckNeighbours choose the state, and SetState records the previous
 * one and restarts UpdateUICoroutine, which picks a transition from the old and new states.
 * Pointer input arrives from UserInputManager in OnInputDown, OnInputMove and OnInputUp, which
 * either start and steer a slide on GameBoardController or, on a click, fill the cell from
 * PipeLineController or level it up. A static erase combo is shared by every block and raises
 * sound pitch and animation size over a cascade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BlockElementController : MonoBehaviour
{
	/// <summary>
	/// Duration in seconds for AnimateInPipelineCreateCoroutine, chosen on each call by
	/// AnimateInPipelineCreate.
	/// </summary>
	protected float animateDuration;
	/// <summary>
	/// Stays set for the whole heavy shake, including its trailing wait. AnimateHeavyShake ignores
	/// calls while it is set.
	/// </summary>
	protected bool playingHeavyAnimation;
	/// <summary>
	/// Carries the type argument from AnimateAtFillBlock into the coroutine, which is started by
	/// name and so takes no parameter here.
	/// </summary>
	private BlockType fillingBlockType;
	public AudioSource audioSource;

	/// <summary>
	/// Live data of this cell. SetData stores a copy, but GetData returns this object itself.
	/// Callers that change the returned object change this cell's data directly, and the state is
	/// only recomputed by a later SetData or CheckNeighbours.
	/// </summary>
	[SerializeField]
	protected BlockData data;
	/// <summary>
	/// state is what UpdateUICoroutine draws. previousState is written only by SetState and selects
	/// which transition is played.
	/// </summary>
	public BlockElementState state;
	public BlockElementState previousState;

	/// <summary>
	/// DOWN after an accepted press in OnInputDown, UP after any release handled by OnInputUp.
	/// </summary>
	public BlockElementButtonState buttonState;

	public TextMesh levelText;
	public SpriteRenderer backdropSprite;
	public SpriteRenderer backgroundSprite;

	public BlockLinkController topLink;
	public BlockLinkController leftLink;
	public BlockLinkController rightLink;
	public BlockLinkController bottomLink;

	public GameObject blockedLinksGroup;

	protected Sprite backgroundGraphics;

	/// <summary>
	/// While set, OnInputDown ignores presses and OnInputUp refuses clicks. It is raised around UI
	/// transitions and LevelUp, and UpdateUI clears it when it restarts the UI coroutine.
	/// </summary>
	protected bool isTransitioning;
	/// <summary>
	/// True while AnimateAtInputUpCoroutine runs. AnimateAtInputUp does not start another bounce
	/// while it is set.
	/// </summary>
	protected bool isAnimatingAtInput;

	/// <summary>
	/// Inputs read by Transition: the duration in seconds plus the target colours and local
	/// positions. UpdateUICoroutine fills them in before each Transition run.
	/// </summary>
	protected float transitionDuration;
	protected Color transitionBackColor;
	protected Color transitionTextColor;
	protected Vector3 transitionLevelTextPos;
	protected Vector3 transitionBlockedLinksPos;

	//-----CONSTS-----
	protected const float CLICK_THRESHOLD = 0.6f;
	/// <summary>
	/// CLICK_THRESHOLD above is in seconds between press and release, measured with Time.time. The
	/// distances are world units from GetWorldPosition, measured from the press point.
	/// SLIDE_INPUT_DELAY is how many seconds a press must last before movement may start a slide.
	/// </summary>
	protected const float MAXIMUM_INPUT_DISTANCE_FOR_CLICK = 0.5f;
	protected const float MINIMUM_INPUT_DISTANCE_FOR_SLIDE = 0.15f;
	protected const float MINIMUM_INPUT_DISTANCE_FOR_DENY_ANIMATION = 0.8f;
	protected const float SLIDE_INPUT_DELAY = 0.1f;

	/// <summary>
	/// Arguments handed to coroutines started by name. Each coroutine copies them into locals
	/// before its first yield, so a later call changes only its own run.
	/// </summary>
	protected Vector3 newAnimatePos = new Vector3();
	protected Vector3 newAnimateScale = new Vector3();
	/// <summary>
	/// Rest scale that bounce, fill, level-up and erase animations scale from and return to.
	/// SetInitialScale sets it, and the pipeline input-up and grab animations overwrite it with the
	/// current scale.
	/// </summary>
	protected Vector3 initialBlockAnimatedScale = new Vector3();


	//-----DATA-----
	protected BlockData previousData = new BlockData ();
	/// <summary>
	/// previousData above keeps the pre-erase copy whose colour the Active-to-Empty fade shows.
	/// slideData is non-null from the move that starts a slide until the release that ends it. It
	/// is cleared at once if a heavy block stops the start.
	/// </summary>
	protected SlideData slideData;

	/// <summary>
	/// World position of the last press. Moves and releases measure their delta from this point,
	/// not from the previous move.
	/// </summary>
	protected Vector2 previousInputPos = Vector2.zero;
	protected bool isDragging;
	protected float inputDownTime;
	protected IUserInputData inputDownData;

	/// <summary>
	/// Current board neighbours as BlockData. UpdateNeighbours stores the caller's list itself, so
	/// later changes the caller makes are seen by the link and match checks.
	/// </summary>
	protected List<BlockData> neighbours = new List<BlockData> ();

	/// <summary>
	/// While isSliding is true, the link and match checks use slidingBlockData in place of data.
	/// </summary>
	public BlockData slidingBlockData;
	public bool isSliding;

	/// <summary>
	/// Set by every accepted press and cleared only while a slide is being steered.
	/// </summary>
	protected bool canTriggerClick;

	public void SetInitialScale(Vector3 value){
		initialBlockAnimatedScale = value;
	}
		
	public void AnimateAtPrepareLevelUp(){
		// Stopping by name before starting keeps at most one run alive. Repeated calls therefore
		// restart from the current scale instead of stacking.
		StopCoroutine ("AnimateAtPrepareLevelUpCoroutine");
		StartCoroutine ("AnimateAtPrepareLevelUpCoroutine");
	}
	/// <summary>
	/// Shrinks only the background sprite to 0.95 over BLOCK_PREPARE_LEVEL_UP seconds. elapsedTime
	/// is normalised progress: each frame adds deltaTime divided by the duration. A 0.2 s duration
	/// at 60 fps adds about 0.083 per frame and ends after about 12 frames. The assignment after
	/// the loop sets the exact target, because the last eased sample can fall short of 1.
	/// </summary>
	protected IEnumerator AnimateAtPrepareLevelUpCoroutine(){
		Vector3 startingScale = backgroundSprite.transform.localScale;
		Vector3 finalAnimateScale = new Vector3(0.95f,0.95f,1.0f);

		float elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = finalAnimateScale;
			newScale.x = Easing.EaseInQuad (startingScale.x, finalAnimateScale.x, elapsedTime);
			newScale.y = Easing.EaseInQuad (startingScale.y, finalAnimateScale.y, elapsedTime);
			backgroundSprite.transform.localScale = newScale;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.BLOCK_PREPARE_LEVEL_UP;
			yield return null;
		}
		backgroundSprite.transform.localScale = finalAnimateScale;
	}

	/// <summary>
	/// Unlike the other animations, a running shake is not restarted; the flag guards the whole
	/// sequence.
	/// </summary>
	public void AnimateHeavyShake(){
		if(!playingHeavyAnimation)
			StartCoroutine ("AnimateHeavyShakeCoroutine");
	}
	/// <summary>
	/// Plays the heavy deny sound, swells to 1.1 times the rest scale and eases back to rest, each
	/// half taking BLOCK_HEAVY_SHAKE seconds. It then yields the wait AnimationsDurationsModel
	/// builds from 0.5 before clearing the flag, so rapid calls produce a single shake.
	/// </summary>
	protected IEnumerator AnimateHeavyShakeCoroutine(){
		playingHeavyAnimation = true;
		PlayOnHeavySoundEffect ();

		Vector3 startingScale = transform.localScale;
		Vector3 finalScale = new Vector3(initialBlockAnimatedScale.x * 1.1f, initialBlockAnimatedScale.y * 1.1f, startingScale.z);

		float elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseOutSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseOutSine (startingScale.y, finalScale.y, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.BLOCK_HEAVY_SHAKE;
			yield return null;
		}
		transform.localScale = finalScale;

		startingScale = transform.localScale;
		finalScale = new Vector3(initialBlockAnimatedScale.x * 1.0f, initialBlockAnimatedScale.y * 1.0f, startingScale.z);

		elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseInSine (startingScale.y, finalScale.y, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.BLOCK_HEAVY_SHAKE;
			yield return null;
		}
		transform.localScale = finalScale;
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.5f);
		playingHeavyAnimation = false;
	}

	public void MoveToPositionAfterSlide(Vector3 position){
		newAnimatePos = position;
		StopCoroutine ("MoveToPositionAfterSlideCoroutine");
		StartCoroutine ("MoveToPositionAfterSlideCoroutine");
	}
	/// <summary>
	/// Eases the local position from wherever the slide left the block to the target over
	/// BLOCK_AFTER_SLIDE_MOVE seconds. It then switches the game back to PLAYING, which lets
	/// OnInputDown take presses again. The switch happens only when a run reaches its end.
	/// </summary>
	protected IEnumerator MoveToPositionAfterSlideCoroutine(){
		Vector3 startingPos = transform.localPosition;
		Vector3 finalPos = newAnimatePos;

		float elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newPos = startingPos;
			newPos.x = Easing.EaseOutSine (startingPos.x, finalPos.x, elapsedTime);
			newPos.y = Easing.EaseOutSine (startingPos.y, finalPos.y, elapsedTime);
			transform.localPosition = newPos;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.BLOCK_AFTER_SLIDE_MOVE;
			yield return null;
		}
		transform.localPosition = finalPos;
		GameStateManager.ChangeState (GameState.PLAYING);
	}

	/// <summary>
	/// Initial blocks use PIPELINE_MOVE_INITIAL_BLOCK instead of PIPELINE_MOVE_BLOCK. The choice is
	/// kept in animateDuration because the coroutine takes no arguments.
	/// </summary>
	public void AnimateInPipelineCreate(Vector3 scale, bool initialBlock){
		newAnimateScale = scale;

		animateDuration = AnimationsDurationsModel.PIPELINE_MOVE_BLOCK;
		if (initialBlock) {
			animateDuration = AnimationsDurationsModel.PIPELINE_MOVE_INITIAL_BLOCK;
		}

		StopCoroutine ("AnimateInPipelineCreateCoroutine");
		StartCoroutine ("AnimateInPipelineCreateCoroutine");
	}
	/// <summary>
	/// Eases x and y toward the requested scale. z takes the target value at once, because newScale
	/// starts as the target.
	/// </summary>
	protected IEnumerator AnimateInPipelineCreateCoroutine(){
		Vector3 startingScale = transform.localScale;
		Vector3 finalAnimateScale = newAnimateScale;

		float elapsedTime = 0;
		while (elapsedTime <= 1) {

			Vector3 newScale = finalAnimateScale;
			newScale.x = Easing.EaseOutSine (startingScale.x, finalAnimateScale.x, elapsedTime);
			newScale.y = Easing.EaseOutSine (startingScale.y, finalAnimateScale.y, elapsedTime);
			transform.localScale = newScale;

			elapsedTime += Time.deltaTime / animateDuration;
			yield return null;
		}
		transform.localScale = finalAnimateScale;
	}

	public void AnimateInPipeline(Vector3 position, Vector3 scale){
		newAnimatePos = position;
		newAnimateScale = scale;
		StopCoroutine ("AnimateInPipelineCoroutine");
		StartCoroutine ("AnimateInPipelineCoroutine");
	}
	/// <summary>
	/// Moves and scales on all three axes together over PIPELINE_MOVE_BLOCK seconds. Both targets
	/// are captured at the start, so a new call during the move restarts from wherever the block
	/// is.
	/// </summary>
	protected IEnumerator AnimateInPipelineCoroutine(){
		Vector3 startingPos = transform.localPosition;
		Vector3 startingScale = transform.localScale;

		Vector3 finalAnimatePos = newAnimatePos;
		Vector3 finalAnimateScale = newAnimateScale;

		float elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newPos = finalAnimatePos;
			newPos.x = Easing.EaseOutSine (startingPos.x, finalAnimatePos.x, elapsedTime);
			newPos.y = Easing.EaseOutSine (startingPos.y, finalAnimatePos.y, elapsedTime);
			newPos.z = Easing.EaseOutSine (startingPos.z, finalAnimatePos.z, elapsedTime);
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseOutSine (startingScale.x, finalAnimateScale.x, elapsedTime);
			newScale.y = Easing.EaseOutSine (startingScale.y, finalAnimateScale.y, elapsedTime);
			newScale.z = Easing.EaseOutSine (startingScale.z, finalAnimateScale.z, elapsedTime);
			transform.localPosition = newPos;
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.PIPELINE_MOVE_BLOCK;
			yield return null;
		}
		transform.localPosition = finalAnimatePos;
		transform.localScale = finalAnimateScale;
	}

	public void AnimateInPipeLineAtInputDown()
	{
		StopCoroutine ("AnimateInPipeLineAtInputDownCoroutine");
		StartCoroutine ("AnimateInPipeLineAtInputDownCoroutine");
	}
	/// <summary>
	/// Grows x and y to 1.2 times the scale at the moment of the press. A press that interrupts
	/// another scale animation therefore grows from that interrupted size.
	/// </summary>
	public IEnumerator AnimateInPipeLineAtInputDownCoroutine()
	{
		Vector3 startingScale = transform.localScale;
		Vector3 finalScale = startingScale;
		finalScale.x = finalScale.x * 1.2f;
		finalScale.y = finalScale.y *1.2f;
		float elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseOutSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseOutSine (startingScale.y, finalScale.y, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.BLOCK_IN_PIPELINE_INPUT_DOWN;
			yield return null;
		}
		transform.localScale = finalScale;
	}

	public void AnimateInPipeLineAtInputUp()
	{
		// Vector3 converts implicitly to Vector2 here, so only x and y are compared. The bounce
		// plays only when the block is not already at PipeLineController.initialScale.
		if (Vector2.Distance (transform.localScale, PipeLineController.initialScale) > 0)
		{
			StopCoroutine ("AnimateInPipeLineAtInputUpCoroutine");
			StartCoroutine ("AnimateInPipeLineAtInputUpCoroutine");
		}
	}
	/// <summary>
	/// Records the current enlarged scale as the rest scale, dips to 0.9 of
	/// PipeLineController.initialScale, then settles at initialScale, each half taking
	/// BLOCK_IN_PIPELINE_INPUT_UP seconds. For example, with initialScale 1 and a press that grew
	/// the block to 1.2, it goes 1.2 to 0.9 to 1.0.
	/// </summary>
	public IEnumerator AnimateInPipeLineAtInputUpCoroutine()
	{
		Vector3 startingScale = transform.localScale;
		Vector3 finalScale = PipeLineController.initialScale * 0.9f;
		initialBlockAnimatedScale = startingScale;
		float elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseInSine (startingScale.y, finalScale.y, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.BLOCK_IN_PIPELINE_INPUT_UP;
			yield return null;
		}
		transform.localScale = finalScale;

		startingScale = transform.localScale;
		finalScale = PipeLineController.initialScale;
		elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseInSine (startingScale.y, finalScale.y, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.BLOCK_IN_PIPELINE_INPUT_UP;
			yield return null;
		}
		transform.localScale = finalScale;
	}

	public void AnimateInPipeLineAtGrab()
	{
		StopCoroutine ("AnimateInPipeLineAtGrabCoroutine");
		StartCoroutine ("AnimateInPipeLineAtGrabCoroutine");
	}
	/// <summary>
	/// Stores the current scale as the rest scale, then shrinks all three axes to a fixed 0.1 over
	/// PIPELINE_BLOCK_GRAB seconds.
	/// </summary>
	public IEnumerator AnimateInPipeLineAtGrabCoroutine()
	{
		Vector3 startingScale = transform.localScale;
		Vector3 finalScale = new Vector3(0.1f,0.1f,0.1f);
		initialBlockAnimatedScale = startingScale;
		float elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseOutSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseOutSine (startingScale.y, finalScale.y, elapsedTime);
			newScale.z = Easing.EaseOutSine (startingScale.z, finalScale.z, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.PIPELINE_BLOCK_GRAB;
			yield return null;
		}
		transform.localScale = finalScale;
	}

	protected void AnimateAtInputDown()
	{
		// The pipeline block reacts to the same press before this cell shows its own press
		// feedback.
		PipeLineController.AnimateBlockAtInputDown ();
		// Stopping the release coroutine first means a new press cuts off a bounce in progress and
		// shrinks from its current size.
		StopCoroutine ("AnimateAtInputUpCoroutine");
		StopCoroutine ("AnimateAtInputDownCoroutine");
		StartCoroutine ("AnimateAtInputDownCoroutine");
	}
	public IEnumerator AnimateAtInputDownCoroutine()
	{
		// Shrinks all three axes to 0.8 of the scale at press time. z is scaled as well, while the
		// release bounce keeps z.
		Vector3 startingScale = transform.localScale;
		Vector3 finalScale = startingScale;
		finalScale.x = finalScale.x * 0.8f;
		finalScale.y = finalScale.y * 0.8f;
		float elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseInSine (startingScale.y, finalScale.y, elapsedTime);
			newScale.z = Easing.EaseInSine (startingScale.z, finalScale.z, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.BLOCK_INPUT_DOWN;
			yield return null;
		}
		transform.localScale = finalScale;
	}

	protected void AnimateAtInputUp()
	{
		PipeLineController.AnimateBlockAtInputUp ();
		// The pipeline block is told about the release every time. This cell bounces only if its x
		// or y differs from the rest scale and no bounce is already running.
		if (Vector2.Distance (transform.localScale, initialBlockAnimatedScale) > 0 && !isAnimatingAtInput) {
			StopCoroutine ("AnimateAtInputUpCoroutine");
			StopCoroutine ("AnimateAtInputDownCoroutine");
			StartCoroutine ("AnimateAtInputUpCoroutine");
		}
	}
	/// <summary>
	/// Swells to 1.1 times the rest scale and back, each half taking BLOCK_INPUT_UP seconds. From a
	/// pressed 0.8 of rest, the scale goes 0.8 to 1.1 to 1.0.
	/// </summary>
	public IEnumerator AnimateAtInputUpCoroutine()
	{
		isAnimatingAtInput = true;

		Vector3 startingScale = transform.localScale;
		Vector3 finalScale = new Vector3(initialBlockAnimatedScale.x * 1.1f, initialBlockAnimatedScale.y * 1.1f, startingScale.z);

		float elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseInSine (startingScale.y, finalScale.y, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.BLOCK_INPUT_UP;
			yield return null;
		}
		transform.localScale = finalScale;

		startingScale = transform.localScale;
		finalScale = new Vector3(initialBlockAnimatedScale.x * 1.0f, initialBlockAnimatedScale.y * 1.0f, startingScale.z);

		elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseInSine (startingScale.y, finalScale.y, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.BLOCK_INPUT_UP;
			yield return null;
		}
		transform.localScale = finalScale;
		isAnimatingAtInput = false;
	}

	public void AnimateAtCreateBlock(){
		StopCoroutine ("AnimateAtCreateBlockCoroutine");
		StartCoroutine ("AnimateAtCreateBlockCoroutine");
	}
	/// <summary>
	/// Grows from the current scale to the rest scale over BLOCK_CREATE seconds. The target z is
	/// the starting z, so only x and y change.
	/// </summary>
	public IEnumerator AnimateAtCreateBlockCoroutine(){
		Vector3 startingScale = transform.localScale;
		Vector3 finalScale = new Vector3(initialBlockAnimatedScale.x, initialBlockAnimatedScale.y, startingScale.z);
		float elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseOutSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseOutSine (startingScale.y, finalScale.y, elapsedTime);
			newScale.z = Easing.EaseOutSine (startingScale.z, finalScale.z, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.BLOCK_CREATE;
			yield return null;
		}
		transform.localScale = finalScale;
	}

	public void AnimateAtGameOverDestroyBlock(){
		StopCoroutine ("AnimateAtGameOverDestroyBlockCoroutine");
		StartCoroutine ("AnimateAtGameOverDestroyBlockCoroutine");
	}
	/// <summary>
	/// Shrinks x and y to zero over BLOCK_DESTROY_GAME_OVER seconds. z keeps its value because the
	/// target z equals the starting z.
	/// </summary>
	public IEnumerator AnimateAtGameOverDestroyBlockCoroutine(){
		Vector3 startingScale = transform.localScale;
		Vector3 finalScale = new Vector3(0,0,startingScale.z);
		float elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInQuad (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseInQuad (startingScale.y, finalScale.y, elapsedTime);
			newScale.z = Easing.EaseInQuad (startingScale.z, finalScale.z, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.BLOCK_DESTROY_GAME_OVER;
			yield return null;
		}
		transform.localScale = finalScale;
	}

	public void AnimateAtFillBlock(BlockType type){
		fillingBlockType = type;
		StopCoroutine ("AnimateAtFillBlockCoroutine");
		StartCoroutine ("AnimateAtFillBlockCoroutine");
	}
	/// <summary>
	/// Plays the fill sound for the stored type. It then swells to 1.1 of rest over BLOCK_FILL_UP
	/// seconds and drops back over a fixed 0.05 seconds.
	/// </summary>
	public IEnumerator AnimateAtFillBlockCoroutine(){
		PlayOnFillSoundEffect (fillingBlockType);
		Vector3 startingScale = transform.localScale;
		Vector3 finalScale = new Vector3(initialBlockAnimatedScale.x * 1.1f, initialBlockAnimatedScale.y * 1.1f, startingScale.z);

		float elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseOutSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseOutSine (startingScale.y, finalScale.y, elapsedTime);
			newScale.z = Easing.EaseOutSine (startingScale.z, finalScale.z, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.BLOCK_FILL_UP;
			yield return null;
		}
		transform.localScale = finalScale;

		startingScale = transform.localScale;
		finalScale = new Vector3(initialBlockAnimatedScale.x * 1.0f, initialBlockAnimatedScale.y * 1.0f, startingScale.z);

		elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseInSine (startingScale.y, finalScale.y, elapsedTime);
			newScale.z = Easing.EaseInSine (startingScale.z, finalScale.z, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / 0.05f;
			yield return null;
		}
		transform.localScale = finalScale;
	}

	public void AnimateAtLevelUp(){
		StopCoroutine ("AnimateAtLevelUpCoroutine");
		StartCoroutine ("AnimateAtLevelUpCoroutine");
	}
	/// <summary>
	/// Swells to 1.1 of rest and settles back, each half taking BLOCK_LEVEL_UP seconds. The
	/// level-up sound call sits at the peak, between the two halves.
	/// </summary>
	public IEnumerator AnimateAtLevelUpCoroutine(){
		Vector3 startingScale = transform.localScale;
		Vector3 finalScale = new Vector3(initialBlockAnimatedScale.x * 1.1f, initialBlockAnimatedScale.y * 1.1f, startingScale.z);

		float elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseOutSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseOutSine (startingScale.y, finalScale.y, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.BLOCK_LEVEL_UP;
			yield return null;
		}
		transform.localScale = finalScale;
		PlayOnLevelUpSoundEffect ();

		startingScale = transform.localScale;
		finalScale = new Vector3(initialBlockAnimatedScale.x * 1.0f, initialBlockAnimatedScale.y * 1.0f, startingScale.z);

		elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseInSine (startingScale.y, finalScale.y, elapsedTime);
			newScale.z = Easing.EaseInSine (startingScale.z, finalScale.z, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / AnimationsDurationsModel.BLOCK_LEVEL_UP;
			yield return null;
		}
		transform.localScale = finalScale;
	}

	public void AnimateAtErase(){
		StopCoroutine ("AnimateAtEraseCoroutine");
		StartCoroutine ("AnimateAtEraseCoroutine");
	}
	/// <summary>
	/// After two waits built from 0.1, plays the erase sound, which also advances the shared combo.
	/// It then shrinks, overshoots and settles back on the rest scale.
	/// </summary>
	public IEnumerator AnimateAtEraseCoroutine(){
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.1f);
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.1f);
		PlayOnEraseEffect ();
		float eraseAnimationDuration = AnimationsDurationsModel.BLOCK_ERASE;
		// Read after PlayOnEraseEffect has incremented the combo. The first erase after a reset
		// sounds with combo 0, then reads 1 here and shrinks to 0.95 of rest; the fourth in a
		// cascade reads 4 and shrinks to 0.8. Only the overshoot below is clamped.
		float animateEffectAmount = 1 - 0.05f * onEraseCombo;
		Vector3 startingScale = transform.localScale;
        Vector3 finalScale = initialBlockAnimatedScale * animateEffectAmount;
		float elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseInSine (startingScale.y, finalScale.y, elapsedTime);
			newScale.z = Easing.EaseInSine (startingScale.z, finalScale.z, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / eraseAnimationDuration;
			yield return null;
		}
		transform.localScale = finalScale;

		eraseAnimationDuration = AnimationsDurationsModel.BLOCK_ERASE;
		startingScale = transform.localScale;
		// The overshoot grows by 0.02 per combo step and is capped at 1.1, reached at combo 5;
		// combo 2 gives 1.04. This leg has no snap after its loop, so the settle leg starts from
		// its last eased sample.
		animateEffectAmount = 1 + 0.02f*onEraseCombo;
		if (animateEffectAmount > 1.1f) {
			animateEffectAmount = 1.1f;
		}
        finalScale = initialBlockAnimatedScale * animateEffectAmount;
		elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseOutSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseOutSine (startingScale.y, finalScale.y, elapsedTime);
			newScale.z = Easing.EaseOutSine (startingScale.z, finalScale.z, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / eraseAnimationDuration;
			yield return null;
		}

		// The settle leg takes a fixed 0.05 s and ends exactly on the rest scale.
		eraseAnimationDuration = 0.05f;
		startingScale = transform.localScale;
		finalScale = initialBlockAnimatedScale;
		elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseInSine (startingScale.y, finalScale.y, elapsedTime);
			newScale.z = Easing.EaseInSine (startingScale.z, finalScale.z, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / eraseAnimationDuration;
			yield return null;
		}
		transform.localScale = finalScale;
	}

	public void AnimateAtEraseGameOver(){
		StopCoroutine ("AnimateAtEraseGameOverCoroutine");
		StartCoroutine ("AnimateAtEraseGameOverCoroutine");
	}
	/// <summary>
	/// Swells to 1.1 of rest, then collapses x and y to zero, each half taking
	/// BLOCK_ERASE_GAME_OVER seconds. z eases toward its own starting value and stays put.
	/// </summary>
	public IEnumerator AnimateAtEraseGameOverCoroutine(){
		float animationDuration = AnimationsDurationsModel.BLOCK_ERASE_GAME_OVER;
		float elapsedTime = 0;
		Vector3 startingScale = transform.localScale;
		Vector3 finalScale = new Vector3(initialBlockAnimatedScale.x * 1.1f, initialBlockAnimatedScale.y * 1.1f, startingScale.z);
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseInSine (startingScale.y, finalScale.y, elapsedTime);
			newScale.z = Easing.EaseInSine (startingScale.z, finalScale.z, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / animationDuration;
			yield return null;
		}
		transform.localScale = finalScale;

		animationDuration = AnimationsDurationsModel.BLOCK_ERASE_GAME_OVER;
		startingScale = transform.localScale;
		finalScale = new Vector3(0,0,startingScale.z);
		elapsedTime = 0;
		while (elapsedTime <= 1) {
			Vector3 newScale = startingScale;
			newScale.x = Easing.EaseInSine (startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseInSine (startingScale.y, finalScale.y, elapsedTime);
			newScale.z = Easing.EaseInSine (startingScale.z, finalScale.z, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime / animationDuration;
			yield return null;
		}
		transform.localScale = finalScale;
	}

	//----AUDIO FUNCTIONS-----
	public void LoadAudioSettings(BlockAudioSettings settings){
		// Copies clip, volume and pitch from the settings. This replaces any combo adjustment made
		// earlier on this source.
		audioSource.clip = settings.audioClip;
		audioSource.volume = settings.volume;
		audioSource.pitch = settings.pitch;
	}
	public void PlayOnLevelUpSoundEffect(){
	}
	public void PlayOnFillSoundEffect(BlockType fillingType){
		// Stops any sound still playing on this source before choosing the fill sound. With sound
		// disabled it stays stopped. A type missing from the switch replays the settings loaded
		// last.
		audioSource.Stop ();
		if (SoundModel.soundEnabled) {
			switch (fillingType) {
			case BlockType.STANDARD:
				LoadAudioSettings (BlockResourcesController.GetInstance ().standardOnFill);
				break;
			case BlockType.OBSTACLE:
				LoadAudioSettings (BlockResourcesController.GetInstance ().obstacleOnFill);
				break;
			case BlockType.HEAVY:
				LoadAudioSettings (BlockResourcesController.GetInstance ().heavyOnFill);
				break;
			case BlockType.BOMB:
				LoadAudioSettings (BlockResourcesController.GetInstance ().bombOnFill);
				break;
			}
			audioSource.Play ();
		}
	}
	public void PlayOnEraseEffect(){
		audioSource.Stop ();
		if (SoundModel.soundEnabled) {
			// The type is read from this cell's data at call time. BOMB has no erase case, so a
			// bomb replays whatever clip this source loaded last.
			switch (data.type) {
			case BlockType.STANDARD:
				LoadAudioSettings (BlockResourcesController.GetInstance ().standardOnErase);
				break;
			case BlockType.OBSTACLE:
				LoadAudioSettings (BlockResourcesController.GetInstance ().obstacleOnErase);
				break;
			case BlockType.HEAVY:
				LoadAudioSettings (BlockResourcesController.GetInstance ().heavyOnErase);
				break;
			}
			// Each combo step raises pitch by 0.05 and volume by 0.01, and delays playback by 0.02
			// s through Invoke. At combo 3 that is +0.15 pitch, +0.03 volume and a 0.06 s delay.
			// The combo then increments, so the next erasing block on any cell sounds higher.
			audioSource.pitch = audioSource.pitch + onEraseCombo * 0.05f;
			audioSource.volume = audioSource.volume + onEraseCombo * 0.01f;

			float playDelay = 0 + onEraseCombo * 0.02f;
			onEraseCombo++;

			// Invoke looks up PlayAudio by name on this component, so the private method below
			// must keep that name.
			Invoke("PlayAudio", playDelay);
		}
	}
	public void PlayOnEraseGameOverSoundEffect(){
		audioSource.Stop ();
		if (SoundModel.soundEnabled) {
			switch (data.type) {
			case BlockType.STANDARD:
				LoadAudioSettings (BlockResourcesController.GetInstance ().standardOnErase);
				break;
			case BlockType.OBSTACLE:
				LoadAudioSettings (BlockResourcesController.GetInstance ().obstacleOnErase);
				break;
			case BlockType.HEAVY:
				LoadAudioSettings (BlockResourcesController.GetInstance ().heavyOnErase);
				break;
			}
			// Applies the same combo-based pitch and volume raise as PlayOnEraseEffect, but plays
			// at once without the staggered delay.
			audioSource.pitch = audioSource.pitch + onEraseCombo * 0.05f;
			audioSource.volume = audioSource.volume + onEraseCombo * 0.01f;
			onEraseCombo++;
			audioSource.Play ();
		}
	}
	public void PlayOnHeavySoundEffect(){
		audioSource.Stop ();
		if (SoundModel.soundEnabled) {
			LoadAudioSettings(BlockResourcesController.GetInstance().heavyOnDeny);
			audioSource.Play();
		}
	}
	private void PlayAudio(){
		audioSource.Play ();
	}


	// Use this for initialization
	protected static int onEraseCombo = 0;
	protected void Start () {
		onEraseCombo = 0;
	}

	//----EXTERNAL BLOCK INTERACTIONS
	public IEnumerator FillInitialBlock(BlockType type){
		// Takes the pipeline's current block data with the initial-load flag. STANDARD hands the
		// fill to FillBlockFromPipeline. OBSTACLE and HEAVY are stamped with their type and this
		// cell's position, filled, reported with initial-load true, and board-checked without
		// saving after INITIAL_BLOCK_FILL. Other types do nothing beyond the final yield.
		BlockData pipeLineData = PipeLineController.GrabCurrentBlockData (true);
		switch (type) {
		case BlockType.STANDARD:
			StartCoroutine (FillBlockFromPipeline (true));
			break;
		case BlockType.OBSTACLE:
			AnimateAtFillBlock (type);
			pipeLineData.type = BlockType.OBSTACLE;
			pipeLineData.position = data.position;
			SetData (pipeLineData);
			ActionManager.OnBlockFill (true);
			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (AnimationsDurationsModel.INITIAL_BLOCK_FILL);
			GameBoardController.GetInstance ().CheckBoard (false, true, true);
			break;
		case BlockType.HEAVY:
			AnimateAtFillBlock (type);
			pipeLineData.type = BlockType.HEAVY;
			pipeLineData.position = data.position;
			SetData (pipeLineData);
			ActionManager.OnBlockFill (true);
			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (AnimationsDurationsModel.INITIAL_BLOCK_FILL);
			GameBoardController.GetInstance ().CheckBoard (false, true, true);
			break;
		}
		yield return null;
	}

	public IEnumerator FillBlockFromPipeline(bool initialLoad = false){
		// A player fill starts a new erase cascade, so combo-based pitch, volume and scale restart
		// at their base values.
		onEraseCombo = 0;
		// On initial load the final board check runs without saving.
		bool saveBoard = true;
		if (initialLoad) {
			saveBoard = false;
		}

		BlockData elementData = PipeLineController.GrabCurrentBlockData (initialLoad);
		AnimateAtFillBlock (elementData.type);
		// The copy becomes this cell's data. elementData keeps the original type, so the bomb test
		// below still sees BOMB after selfData is retyped.
		BlockData selfData = elementData.GetCopy ();
		elementData.position = data.position;
		selfData.position = data.position;
		// A bomb lands as a STANDARD block of the bomb's level. It then rewrites every non-empty
		// neighbour into a STANDARD block of that same level with no blocked links, checking the
		// board after each. For example, a level 3 bomb beside a level 1 and a level 5 block turns
		// both into level 3.
		if (elementData.type == BlockType.BOMB) {
			selfData.type = BlockType.STANDARD;
			SetData (selfData);
			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.05f);
			GameBoardController.GetInstance ().CheckBoard (false, initialLoad, false);
			List<BlockElementController> neighbours = GameBoardController.GetInstance ().GetNeighboursController (elementData.position);
			// One object serves every neighbour because SetData stores a copy; only its position
			// changes between iterations.
			BlockData neighbourData = new BlockData ();
			neighbourData.level = elementData.level;
			neighbourData.type = BlockType.STANDARD;
			neighbourData.GetBlockedLinksData ().ClearBlocking ();
			foreach (BlockElementController neighbour in neighbours) {
				if (neighbour.state != BlockElementState.EMPTY) {
					neighbourData.position = neighbour.data.position;
					neighbour.SetData (neighbourData);
				}
				// Also runs for empty neighbours, so every neighbour adds a board check and a 0.05
				// wait whether or not it changed.
				GameBoardController.GetInstance ().CheckBoard (false, initialLoad, false);
				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.05f);
			}
		} else {
			SetData (selfData);
		}
		ActionManager.OnBlockFill (initialLoad);

		// Waits 0.2 after announcing the fill, then checks the board, saving only when saveBoard
		// is true.
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);
		GameBoardController.GetInstance().CheckBoard(saveBoard, initialLoad, true);
	}
	public IEnumerator FillBlockFromSavedData(BlockData value){
		// Restores a saved cell without any board check, sending the fill event with the
		// initial-load flag true. yield break ends the coroutine on its first step, so all of this
		// happens immediately.
		AnimateAtFillBlock (value.type);
		SetData (value);
		ActionManager.OnBlockFill (true);
		yield break;
	}

	public IEnumerator PrepareLevelUp(){
		// The chain includes this cell's own data. The filter below drops it by position, along
		// with obstacles, heavy blocks and blocks of a different level that GetChainList may
		// return.
		List<BlockData> rawNeighbours = GetNeighboursRecursive(new List<BlockData>(), true);

		List<BlockData> validNeighbours = new List<BlockData> ();
		foreach (BlockData neighbour in rawNeighbours) {
			if (neighbour.position != data.position
				&& neighbour.type != BlockType.OBSTACLE
				&& neighbour.type != BlockType.HEAVY
				&& neighbour.level == data.level) {
				validNeighbours.Add (neighbour.GetCopy ());
			}
		}

		// Staggers the shrink by 0.05 per block: with four chained blocks, the last starts 0.15
		// after the first.
		for (int i = 0; i < validNeighbours.Count; i++) {
			GameBoardController.GetInstance ().GetBlockElementFromPosition (validNeighbours [i].position).AnimateAtPrepareLevelUp ();
			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.05f);
		}
	}

	public IEnumerator LevelUp(){
		// Blocks new presses and clicks on this cell until the level-up finishes.
		isTransitioning = true;

		List<BlockData> rawNeighbours = GetNeighboursRecursive(new List<BlockData>(), true);
		// The chain includes this cell, so removing it leaves only the merged blocks, and the gain
		// is their count. A level 2 cell chained to three others becomes level 5.
		rawNeighbours.Remove (data);

		int levelsGained = rawNeighbours.Count;

		// The upgraded block loses all blocked edges, so it can link in every direction
		// afterwards.
		data.GetBlockedLinksData().ClearBlocking();
		data.level = data.level + levelsGained;
		// The session maximum is raised only when the new level exceeds
		// GameModel.gameSession.level.
		if (data.level > GameModel.gameSession.level) {
			GameModel.gameSession.SetMaxBlockLevel (data.level);
		}

		// All links are hidden at once before the staggered removals, so a chain being removed
		// shows no connectors.
		foreach (BlockData neighbour in rawNeighbours) {
			GameBoardController.GetInstance ().GetBlockElementFromPosition (neighbour.position).HideAllLinks ();
		}
		HideAllLinks ();

		// Merged cells are removed from the board 0.05 apart, each with its links hidden again
		// just before removal.
		for (int i = 0; i < rawNeighbours.Count; i++) {
			GameBoardController.GetInstance ().GetBlockElementFromPosition (rawNeighbours [i].position).HideAllLinks ();
			GameBoardController.GetInstance ().RemoveAtPos (rawNeighbours [i].position);
			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.05f);
		}

		AnimateAtLevelUp ();
		// Waits one BLOCK_LEVEL_UP span, which covers the swell half. The settle half keeps
		// running while the level-up event and board check happen.
		yield return new WaitForSeconds (AnimationsDurationsModel.BLOCK_LEVEL_UP);

		ActionManager.OnBlockLevelUp (rawNeighbours.Count);
		GameBoardController.GetInstance ().CheckBoard ();

		// Refreshes text and colour for the new level; UpdateUI also clears isTransitioning.
		UpdateUI ();

		isTransitioning = false;
		yield return null;
	}

	public IEnumerator EraseElementRecursive(List<Vector2> value){
		// Each call works on its own copy of the visited positions. Positions added deeper in one
		// branch travel down into it, but not back to this call's later iterations.
		List<Vector2> neighboursRemoved = new List<Vector2> (value.ToArray ());
		List<BlockData> erasingNeighbours = GetNeighbours ();

		// This cell counts as visited but is not removed here. Only matching neighbours are
		// removed, each one before the recursion into it.
		if (!neighboursRemoved.Contains (data.position)) {
			neighboursRemoved.Add (data.position);
		}

		for (int i = 0; i < erasingNeighbours.Count; i++) {
			// Only STANDARD neighbours of this cell's level spread the erase; obstacles, heavy
			// blocks and bombs stop it.
			if (erasingNeighbours [i].position != data.position
				&& erasingNeighbours [i].type == BlockType.STANDARD
				&& erasingNeighbours [i].level == data.level) {
				if (neighboursRemoved.Contains (erasingNeighbours [i].position)) {
					continue;
				}
				neighboursRemoved.Add (erasingNeighbours [i].position);
				BlockElementController neighbourController = GameBoardController.GetInstance ().GetBlockElementFromPosition (erasingNeighbours [i].position);
				neighbourController.HideAllLinks ();
				GameBoardController.GetInstance ().RemoveAtPos (erasingNeighbours [i].position);
				// Each recursion runs to completion before the next neighbour is tried, giving a
				// depth-first erase with a 0.05 pause after each branch.
				yield return StartCoroutine (neighbourController.EraseElementRecursive (neighboursRemoved));
				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.05f);
			}
		}
	}

	//-----Erase functions-----
	public void EraseElement(){
		// The copy, kept as previousData, preserves the pre-erase level and type for the erase
		// event and for the colour the Active-to-Empty fade shows.
		BlockData copy = data.GetCopy ();
		previousData = copy;
		// GetData returns the live object, so zeroing its level and clearing its blocking changes
		// the current data in place before SetData copies it. Level 0 makes CheckDataForState
		// choose EMPTY.
		BlockData data2 = GetData ();
		data2.level = 0;
		data2.GetBlockedLinksData ().ClearBlocking ();
		SetData (data2);
		ActionManager.OnBlockErased (copy);
	}

	public void EraseElementAtGameOver(){
		// Reports the live data object, not a copy, and leaves the cell's data and state
		// unchanged.
		ActionManager.OnBlockErased (data);
		AnimateAtEraseGameOver ();
		PlayOnEraseGameOverSoundEffect ();
	}

	//-----DATA MODIFICATIONS-----
	public void SetData(BlockData value){
		// With inPipeline false, any non-zero level gives PASSIVE.
		SetData(value, false);
	}
	public void ChangeType(BlockType value){
		// Changes the type in place, then rechecks. CheckNeighbours returns early for EMPTY cells,
		// obstacles and heavy blocks, so those keep their state.
		data.type = value;
		CheckNeighbours ();
	}
	public void ChangeLevel(int value){
		data.level = value;
		CheckNeighbours ();
	}
	public void SetData(BlockData value, bool inPipeline)
	{
		// A copy is stored so later changes to the caller's object do not reach this cell.
		data = value.GetCopy();
		CheckDataForState (inPipeline);
	}
	public void CheckDataForState(bool inPipeline){
		// Level 0 wins over inPipeline and gives EMPTY. ACTIVE is never chosen here, only by
		// CheckNeighbours.
		if (data.level == 0) {
			SetState (BlockElementState.EMPTY);
		} else if (inPipeline){
			SetState(BlockElementState.PREPARING);
		}
		else
		{
			SetState(BlockElementState.PASSIVE);
		}
	}
	public BlockData GetData(){
		return data;
	}

	//-----UI-----
	protected void UpdateUI()
	{
		// A new UI update always replaces a running one. Clearing isTransitioning keeps an
		// interrupted transition from leaving input blocked.
		StopCoroutine ("UpdateUICoroutine");
		isTransitioning = false;
		StartCoroutine ("UpdateUICoroutine");
	}

	protected IEnumerator UpdateUICoroutine()
	{
		if (data == null) {
			yield return null;
		}

		// Defaults are the block's colour for the text and the empty-cell colour for the
		// background. The state branches override them, and the type switch at the end applies
		// them.
		BlockGraphicsSettings blockGraphics = BlockResourcesController.GetInstance ().GetDefaultGraphics ();

		Color textColor = data.GetUnityColor ();
		Color backgroundColor = ColorsModel.HexToColor(blockGraphics.empty_block_color);
        Vector3 finalTextPos = levelText.transform.localPosition;
		Vector3 finalBlockedLinksPos = blockedLinksGroup.transform.localPosition;

		// The blocked-edge markers are refreshed first, whatever the state.
		BlockLinksBasedOnPosition ();

		switch (state) {
		// A PREPARING cell shows the pipeline block. Its collider is disabled so it takes no board
		// clicks, and the text and markers jump straight to the passive layout without Transition.
		case BlockElementState.PREPARING:
			GetComponent<Collider2D> ().enabled = false;
			backgroundColor = data.GetUnityColor ();
			textColor = Color.black;
			levelText.text = data.GetLevelRichText ();
			backgroundSprite.sortingOrder = 0;

			finalTextPos.y = blockGraphics.passive_text_pos;
			finalBlockedLinksPos.y = blockGraphics.passive_blocked_links;
			levelText.transform.localPosition = finalTextPos;
			blockedLinksGroup.transform.localPosition = finalBlockedLinksPos;

			switch (data.type) {
			case BlockType.STANDARD:
				SetBackgroundSprite (blockGraphics.preparing);
				textColor.a = 0.7f;
				break;
			case BlockType.OBSTACLE:
				SetBackgroundSprite (blockGraphics.obstacle);
				textColor.a = 0.7f;
				break;
			case BlockType.HEAVY:
				SetBackgroundSprite (blockGraphics.heavy);
				textColor = Color.black;
				textColor.a = 0.7f;
				break;
			case BlockType.BOMB:
				SetBackgroundSprite(blockGraphics.bomb);
				textColor.a = 0.7f;
				break;
			}
			break;
		case BlockElementState.EMPTY:
			// Empty cells take clicks again; the level text is hidden by setting its alpha to 0.
			GetComponent<Collider2D> ().enabled = true;
			textColor.a = 0;

			finalTextPos.y = blockGraphics.passive_text_pos;
			finalBlockedLinksPos.y = blockGraphics.passive_blocked_links;
			backgroundSprite.sortingOrder = -1;

			transitionBackColor = backgroundColor;
			transitionTextColor = textColor;
			transitionLevelTextPos = finalTextPos;

			// From ACTIVE the cell fades in two steps. Links are updated first; state is already
			// EMPTY, so all four hide. After LINK_WAIT the background fades to the erased block's
			// colour with opaque black text over BLOCK_ACTIVE_TO_PASSIVE while the backdrop scales
			// back to 1. A final 0.1 s fade then reaches the empty colour with transparent text.
			if (previousState == BlockElementState.ACTIVE) {
				isTransitioning = true;

				SetLinksBasedOnPosition ();
				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (AnimationsDurationsModel.LINK_WAIT);
				PlayAnimation ("Active-Passive");
				transitionDuration = AnimationsDurationsModel.BLOCK_ACTIVE_TO_PASSIVE;

				backgroundColor = previousData.GetUnityColor ();
				textColor = Color.black;
				textColor.a = 1;

				finalTextPos.y = blockGraphics.passive_text_pos;
				finalBlockedLinksPos.y = blockGraphics.passive_blocked_links;

				transitionBlockedLinksPos.y = blockGraphics.passive_blocked_links;

				transitionBackColor = backgroundColor;
				transitionTextColor = textColor;
				transitionLevelTextPos = finalTextPos;
				transitionBlockedLinksPos = finalBlockedLinksPos;

				AnimatorExecutive.AnimateScale (backdropSprite.gameObject, new Vector3 (1.0f, 1.0f, 1.0f), transitionDuration, Ease.EaseOutSine);
				StopCoroutine ("Transition");
				yield return StartCoroutine (Transition ());

				transitionDuration = 0.1f;
				backgroundColor = ColorsModel.HexToColor(blockGraphics.empty_block_color);
				textColor.a = 0;
				finalTextPos.y = blockGraphics.passive_text_pos;
				finalBlockedLinksPos.y = blockGraphics.passive_blocked_links;

				transitionBackColor = backgroundColor;
				transitionTextColor = textColor;
				transitionLevelTextPos = finalTextPos;
				transitionBlockedLinksPos = finalBlockedLinksPos;

				StopCoroutine ("Transition");
				yield return StartCoroutine (Transition ());

				levelText.text = string.Empty;
				isTransitioning = false;
			} else {
				// Coming from any other state, the empty look is applied at once.
				levelText.color = textColor;
				levelText.transform.localPosition = finalTextPos;
				levelText.text = string.Empty;
			}
			SetBackgroundSprite(blockGraphics.empty);
			break;
		case BlockElementState.PASSIVE:
			backgroundColor = data.GetUnityColor ();
			textColor = Color.black;
			textColor.a = 0.7f;

			finalTextPos.y = blockGraphics.passive_text_pos;
			finalBlockedLinksPos.y = blockGraphics.passive_blocked_links;
			backgroundSprite.sortingOrder = -1;

			// The sprite is chosen by type and assigned after any transition. Only STANDARD,
			// OBSTACLE and HEAVY set it, so any other type passes null.
			Sprite backGroundSpritePassive = null;

			switch (data.type) {
			case BlockType.STANDARD:
				backGroundSpritePassive = blockGraphics.passive;
				transitionBackColor = backgroundColor;
				transitionTextColor = textColor;
				transitionLevelTextPos = finalTextPos;
				transitionBlockedLinksPos = finalBlockedLinksPos;
				break;
			case BlockType.OBSTACLE:
				backGroundSpritePassive = blockGraphics.obstacle;
				backgroundSprite.sprite = blockGraphics.obstacle;
				transitionBackColor = backgroundColor;
				// Obstacles draw their level text in the background colour.
				transitionTextColor  = backgroundColor;
				transitionLevelTextPos = finalTextPos;
				transitionBlockedLinksPos = finalBlockedLinksPos;
				break;
			case BlockType.HEAVY:
				backGroundSpritePassive = blockGraphics.heavy;
				backgroundSprite.sprite = blockGraphics.heavy;
				transitionBackColor = backgroundColor;
				transitionTextColor  = textColor;
				transitionLevelTextPos = finalTextPos;
				transitionBlockedLinksPos = finalBlockedLinksPos;
				break;
			}
			// A PASSIVE cell refreshed again, or coming from EMPTY, gets a 0.1 s fade. Coming from
			// ACTIVE, it first updates links, waits LINK_WAIT, plays the Active-Passive clip and
			// scales the backdrop back to 1 over BLOCK_ACTIVE_TO_PASSIVE.
			if (previousState == BlockElementState.PASSIVE) {
				isTransitioning = true;
				levelText.text = data.GetLevelRichText ();

				transitionDuration = 0.1f;
				StopCoroutine ("Transition");
				yield return StartCoroutine (Transition ());
				isTransitioning = false;
			}
			if (previousState == BlockElementState.ACTIVE) {
				isTransitioning = true;

				levelText.text = data.GetLevelRichText ();
				SetLinksBasedOnPosition ();
				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (AnimationsDurationsModel.LINK_WAIT);
				PlayAnimation ("Active-Passive");
				transitionDuration = AnimationsDurationsModel.BLOCK_ACTIVE_TO_PASSIVE;
				AnimatorExecutive.AnimateScale (backdropSprite.gameObject, new Vector3 (1.0f, 1.0f, 1.0f), transitionDuration, Ease.EaseOutSine);
				StopCoroutine ("Transition");
				yield return StartCoroutine (Transition ());
				isTransitioning = false;
			} else if (previousState == BlockElementState.EMPTY) {
				isTransitioning = true;
				levelText.text = data.GetLevelRichText ();

				transitionDuration = 0.1f;
				StopCoroutine ("Transition");
				yield return StartCoroutine (Transition ());
				isTransitioning = false;
			}
			SetBackgroundSprite(backGroundSpritePassive);
			break;
		case BlockElementState.ACTIVE:
			backgroundColor = data.GetUnityColor ();
			textColor = Color.black;
			textColor.a = 0.7f;

			finalTextPos.y = blockGraphics.active_text_pos;
			finalBlockedLinksPos.y = blockGraphics.active_blocked_links;
			backgroundSprite.sortingOrder = -1;

			transitionBackColor = backgroundColor;
			transitionTextColor = textColor;
			transitionLevelTextPos = finalTextPos;
			transitionBlockedLinksPos = finalBlockedLinksPos;

			// From PASSIVE with a sprite present, the Passive-Active clip plays and the backdrop
			// takes the empty colour and grows to 1.1; links appear only after the colour
			// transition plus LINK_WAIT. A repeated ACTIVE waits 0.1, updates text and links, then
			// runs a 0.1 s transition. From other states only the colours below change.
			if (previousState == BlockElementState.PASSIVE && backgroundSprite.sprite) {
				isTransitioning = true;

				levelText.text = data.GetLevelRichText ();
				PlayAnimation ("Passive-Active");

				transitionDuration = AnimationsDurationsModel.BLOCK_PASSIVE_TO_ACTIVE;

				Color32 backdropSpriteColor = ColorsModel.HexToColor (BlockResourcesController.GetInstance().GetDefaultGraphics().empty_block_color);
				backdropSprite.color = backdropSpriteColor;
				AnimatorExecutive.AnimateScale (backdropSprite.gameObject, new Vector3 (1.1f, 1.1f, 1.0f), transitionDuration, Ease.EaseOutSine);
				StopCoroutine ("Transition");
				yield return StartCoroutine (Transition ());
				SetLinksBasedOnPosition ();
				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (AnimationsDurationsModel.LINK_WAIT);
				isTransitioning = false;
			} else if (previousState == BlockElementState.ACTIVE) {
				isTransitioning = true;
				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.1f);
				levelText.text = data.GetLevelRichText ();
				
				SetLinksBasedOnPosition ();				
				transitionDuration = 0.1f;
				StopCoroutine ("Transition");
				yield return StartCoroutine ("Transition");
				isTransitioning = false;
			}
			SetBackgroundSprite(blockGraphics.active);
			break;	
		}


		// Final colours by type: obstacles use the background colour for their text, and heavy and
		// bomb blocks use black at 0.7 alpha. These are applied even after a transition, so the
		// end look always follows the type.
		switch (data.type) {
		case BlockType.STANDARD:
			backgroundSprite.color = backgroundColor;
			levelText.color = textColor;
			break;
		case BlockType.OBSTACLE:
			backgroundSprite.color = backgroundColor;
			levelText.color = backgroundColor;
			break;
		case BlockType.HEAVY:
			backgroundSprite.color = backgroundColor;
			textColor = Color.black;
			textColor.a = 0.7f;
			levelText.color = textColor;
			break;
		case BlockType.BOMB:
			backgroundSprite.color = backgroundColor;
			textColor = Color.black;
			textColor.a = 0.7f;
			levelText.color = textColor;
			break;
		}

		yield return null;
	}

	/// <summary>
	/// Interpolates by the fraction elapsedTime / transitionDuration, counted in seconds rather
	/// than the normalised progress of the scale animations. With 0.1 s at 60 fps, about six frames
	/// are drawn at fractions 0, 0.17, 0.33 and so on. The four link sprites follow the background
	/// colour.
	/// </summary>
	protected IEnumerator Transition()
	{
		float elapsedTime = 0;
		Color startingBackColor = backgroundSprite.color;

		Vector3 startingTextPos = levelText.transform.localPosition;
		Vector3 startingBlockedLinksPos = blockedLinksGroup.transform.localPosition;

		// A zero duration skips the loop and applies the targets at once.
		while (elapsedTime < transitionDuration) {
			if (backgroundSprite.color != transitionBackColor) {
				Color backColor = Color.Lerp (startingBackColor, transitionBackColor, elapsedTime / transitionDuration);
				backgroundSprite.color = backColor;
				topLink.GetComponent<SpriteRenderer> ().color = backColor;
				bottomLink.GetComponent<SpriteRenderer> ().color = backColor;
				leftLink.GetComponent<SpriteRenderer> ().color = backColor;
				rightLink.GetComponent<SpriteRenderer> ().color = backColor;
			}

			// The text colour is set to its target every frame rather than faded.
			levelText.color = transitionTextColor;

			if ( !levelText.transform.localPosition.Equals (transitionLevelTextPos) ) {
				levelText.transform.localPosition = Vector3.Lerp (startingTextPos, transitionLevelTextPos, elapsedTime / transitionDuration);
			}
			if ( !blockedLinksGroup.transform.localPosition.Equals (transitionBlockedLinksPos) ) {
				blockedLinksGroup.transform.localPosition = Vector3.Lerp (startingBlockedLinksPos, transitionBlockedLinksPos, elapsedTime / transitionDuration);
			}
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		// Ends exactly on the targets, because the last sampled fraction is below 1.
		backgroundSprite.color = transitionBackColor;
		topLink.GetComponent<SpriteRenderer> ().color = transitionBackColor;
		bottomLink.GetComponent<SpriteRenderer> ().color = transitionBackColor;
		leftLink.GetComponent<SpriteRenderer> ().color = transitionBackColor;
		rightLink.GetComponent<SpriteRenderer> ().color = transitionBackColor;
		levelText.color = transitionTextColor;
		levelText.transform.localPosition = transitionLevelTextPos;
		blockedLinksGroup.transform.localPosition = transitionBlockedLinksPos;
	}

	protected void SetLinksBasedOnPosition()
	{
		bool showTop = false;
		bool showBottom = false;
		bool showRight = false;
		bool showLeft = false;

		// While sliding, link decisions use the block sliding over this cell.
		BlockData elementData = data.GetCopy ();
		if (isSliding) {
			elementData = slidingBlockData.GetCopy ();
		}

		// Links show only for ACTIVE cells, and only when neither the stored block nor the sliding
		// block is an obstacle or heavy.
		if (state == BlockElementState.ACTIVE && elementData.type != BlockType.OBSTACLE && data.type != BlockType.OBSTACLE && elementData.type != BlockType.HEAVY && data.type != BlockType.HEAVY) {
			foreach (BlockData neighbour in neighbours) {

				if (neighbour.type != BlockType.OBSTACLE && neighbour.type != BlockType.HEAVY) {
					if (neighbour.level == elementData.level) {
						// A neighbour with smaller y lights the top link and one with larger y the
						// bottom link; smaller x lights left and larger x lights right. Each side
						// needs both facing edges unblocked, such as this block's top and the
						// neighbour's bottom. A neighbour with the same y lights no vertical link.
						if (neighbour.position.y < elementData.position.y && !elementData.GetBlockedLinksData ().top && !neighbour.GetBlockedLinksData ().bottom) {
							showTop = true;
						} else if (neighbour.position.y > elementData.position.y && !elementData.GetBlockedLinksData ().bottom && !neighbour.GetBlockedLinksData ().top) {
							showBottom = true;
						}

						if (neighbour.position.x < elementData.position.x && !elementData.GetBlockedLinksData ().left && !neighbour.GetBlockedLinksData ().right) {
							showLeft = true;
						} else if (neighbour.position.x > elementData.position.x && !elementData.GetBlockedLinksData ().right && !neighbour.GetBlockedLinksData ().left) {
							showRight = true;
						}
					}
				}
			}
		}

		if (showTop) {
			topLink.Show ();
		} else {
			topLink.Hide ();
		}
		if (showBottom) {
			bottomLink.Show ();
		} else {
			bottomLink.Hide ();
		}
		if (showLeft) {
			leftLink.Show ();
		} else {
			leftLink.Hide ();
		}
		if (showRight) {
			rightLink.Show ();
		} else {
			rightLink.Hide ();
		}
	}
	protected void BlockLinksBasedOnPosition()
	{
		// Non-standard blocks have their blocked edges cleared in the stored data before the
		// markers are shown, so they never display blocked edges.
		if (data.type != BlockType.STANDARD) {
			data.GetBlockedLinksData ().ClearBlocking ();
		}
		blockedLinksGroup.GetComponent<BlockedLinksGroupController>().SetBlockActive(data.GetBlockedLinksData());
	}
	public void HideAllLinks()
	{
		topLink.Hide ();
		bottomLink.Hide ();
		leftLink.Hide ();
		rightLink.Hide ();
	}
	protected void PlayAnimation(string name){
		// Enables the Animator before playing the clip. SetBackgroundSprite disables it again, but
		// only when the sprite actually changes.
		backgroundSprite.gameObject.GetComponent<Animator> ().enabled = true;
		backgroundSprite.gameObject.GetComponent<Animator> ().Play (name);
	}
	protected void SetBackgroundSprite(Sprite value){
		if (backgroundSprite.sprite != value) {
			backgroundSprite.gameObject.GetComponent<Animator> ().enabled = false;
			backgroundSprite.sprite = value;
		}
	}
	public void SetState(BlockElementState value)
	{		
		// previousState must be written before UpdateUI, which reads it to pick the transition.
		// Two quick calls leave previousState at the intermediate state.
		previousState = state;
		state = value;
		UpdateUI ();
	}

	//----INPUTS------
	public void AddInputListeners(){
		// Uses touch events on Android and iPhone and the left mouse button elsewhere. Down and
		// move are registered with this gameObject and release without it, so OnInputUp checks the
		// press target itself.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			UserInputManager.AddListener ("TOUCH_DOWN", OnInputDown, gameObject);
			UserInputManager.AddListener ("TOUCH_MOVE", OnInputMove, gameObject);
			UserInputManager.AddListener ("TOUCH_UP", OnInputUp);
		} else {
			UserInputManager.AddListener ("MOUSE_DOWN_LEFT", OnInputDown, gameObject);
			UserInputManager.AddListener ("MOUSE_LEFT_BUTTON_MOVE", OnInputMove, gameObject);
			UserInputManager.AddListener ("MOUSE_UP_LEFT", OnInputUp);
		}
	}
	protected void OnDestroy()
	{
		// Removes the same three listeners, chosen by the same platform test.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			UserInputManager.RemoveListener ("TOUCH_DOWN", OnInputDown);
			UserInputManager.RemoveListener ("TOUCH_MOVE", OnInputMove);
			UserInputManager.RemoveListener ("TOUCH_UP", OnInputUp);
		} else {
			UserInputManager.RemoveListener ("MOUSE_DOWN_LEFT", OnInputDown);
			UserInputManager.RemoveListener ("MOUSE_LEFT_BUTTON_MOVE", OnInputMove);
			UserInputManager.RemoveListener ("MOUSE_UP_LEFT", OnInputUp);
		}
	}

	protected void OnInputDown(IUserInputData inputData)
	{
		// Presses are taken only in PLAYING and outside transitions.
		if (GameStateManager.currentState != GameState.PLAYING) {
			return;
		}
		if (isTransitioning) {
			return;
		}

		// Shrink feedback appears only where a click could fill: an empty cell, or a passive
		// obstacle or heavy block of the pipeline block's level while the pipeline holds a
		// STANDARD or BOMB. With no pipeline block there is no feedback.
		BlockData pipelineData = PipeLineController.GetCopyOfCurrentBlockData ();
		if (pipelineData != null) {
			if (state == BlockElementState.EMPTY) {
				AnimateAtInputDown ();
			} else if (state == BlockElementState.PASSIVE) {
				if (data.type == BlockType.OBSTACLE || data.type == BlockType.HEAVY) {
					if (data.level == pipelineData.level) {
						if (pipelineData.type == BlockType.STANDARD || pipelineData.type == BlockType.BOMB) {
							AnimateAtInputDown ();
						}
					}
				}
			}
		}

		// The press is recorded for every cell that passed the guards, with or without feedback.
		canTriggerClick = true;
		inputDownData = inputData;
		inputDownTime = Time.time;
		previousInputPos = inputData.GetWorldPosition ();
		buttonState = BlockElementButtonState.DOWN;
	}

	protected void OnInputMove(IUserInputData inputData)
	{
		// Moves are also accepted in SLIDING, so a running slide keeps receiving them.
		if (GameStateManager.currentState != GameState.PLAYING && GameStateManager.currentState != GameState.SLIDING) {
			return;
		}

		float inputTimeDelta = Time.time - inputDownTime;
		Vector2 inputDelta = inputData.GetWorldPosition () - previousInputPos;

		// A slide starts once, when all of these hold: not dragging, sliding allowed, a press
		// recorded by OnInputDown, more than 0.15 units from the press point and more than 0.1 s
		// after it. The dominant axis sets the direction: (0.3, -0.1) is horizontal, and (0.1,
		// 0.1) is vertical because ties go vertical.
		if (!isDragging && slideData == null && SlideModel.CanSlide() && inputDownData != null && inputDelta.magnitude > MINIMUM_INPUT_DISTANCE_FOR_SLIDE && inputTimeDelta > SLIDE_INPUT_DELAY) {
			slideData = new SlideData ();
			slideData.userData = inputData;
			slideData.boardPos = data.position;
			slideData.distance = inputDelta.magnitude;
			if (Mathf.Abs (inputDelta.x) > Mathf.Abs (inputDelta.y)) {
				slideData.direction = SlideDirection.Horizontal;
			} else {
				slideData.direction = SlideDirection.Vertical;
			}
			// A heavy block on the slide path cancels the start. slideData is cleared so a later
			// move can try again.
			if (!GameBoardController.GetInstance ().HasHeavyBlockOnSlidePos (slideData, true)) {
				PipeLineController.AnimateBlockAtInputUp ();
				GameBoardController.GetInstance ().StartSlide (slideData);
				isDragging = true;
			} else {
				slideData = null;
			}
		} else if (!SlideModel.CanSlide () && inputDelta.magnitude > MINIMUM_INPUT_DISTANCE_FOR_DENY_ANIMATION && GameStateManager.currentState == GameState.PLAYING) {
			SlideHolderUIController.AnimateDenySlide ();
		} else if (slideData != null) {
			// Steering a slide disables the click and passes the unsigned distance from the press
			// point to the board.
			canTriggerClick = false;
			slideData.distance = inputDelta.magnitude;
			GameBoardController.GetInstance ().Slide (slideData);
		}
	}

	protected void OnInputUp(IUserInputData inputData)
	{
		if (GameStateManager.currentState != GameState.PLAYING && GameStateManager.currentState != GameState.SLIDING) {
			return;
		}

		Vector2 inputDelta = inputData.GetWorldPosition () - previousInputPos;
		buttonState = BlockElementButtonState.UP;
		float inputTimeDelta = Time.time - inputDownTime;

		// A release after dragging ends the slide through a coroutine started on the board
		// controller, so it runs on the board's component.
		if (isDragging) {
			slideData = null;
			isDragging = false;
			GameBoardController.GetInstance ().StartCoroutine(GameBoardController.GetInstance().EndSlide ());
			AnimateAtInputUp ();
		} else {
			// A click needs all of these: the press targeted this gameObject, no transition is
			// running, canTriggerClick is set or the release comes within 0.6 s, and the input
			// moved less than 0.5 units. If any check fails, only the release bounce plays.
			if (inputDownData != null && inputDownData.target2D == gameObject && !isTransitioning) {
				if (canTriggerClick || inputTimeDelta < CLICK_THRESHOLD) {
					if (inputDelta.magnitude < MAXIMUM_INPUT_DISTANCE_FOR_CLICK) {
						BlockData pipelineData = PipeLineController.GetCopyOfCurrentBlockData ();

						switch (state) {
						// An empty cell accepts any of the four pipeline types; with no pipeline
						// block it only bounces.
						case BlockElementState.EMPTY:
							if (pipelineData != null && (pipelineData.type == BlockType.STANDARD || pipelineData.type == BlockType.OBSTACLE || pipelineData.type == BlockType.HEAVY || pipelineData.type == BlockType.BOMB))
							{
								StartCoroutine (FillBlockFromPipeline ());
							}
							else
							{
								AnimateAtInputUp ();
							}
							break;	
						case BlockElementState.PASSIVE:
							// A passive obstacle or heavy block of the same level accepts a
							// STANDARD or BOMB. Other combinations do nothing, not even a bounce.
							if (pipelineData != null && (data.type == BlockType.OBSTACLE || data.type == BlockType.HEAVY) && (pipelineData.type == BlockType.STANDARD || pipelineData.type == BlockType.BOMB)) {
								if (data.level == pipelineData.level) {
									StartCoroutine (FillBlockFromPipeline ());
								}
							}
							break;
						case BlockElementState.ACTIVE:
							// Clicking an ACTIVE cell merges its chain into it.
							StartCoroutine (LevelUp ());
							break;
						}
					} else {
						AnimateAtInputUp();
					}
				} else {
					AnimateAtInputUp ();
				}
			} else {
				AnimateAtInputUp ();
			}
		}
		// Cleared so a later release without a new press on this cell cannot click.
		inputDownData = null;
	}

	//-----NEIGHBOURS------
	public void UpdateNeighbours(List<BlockData> value){
		// The caller's list becomes this cell's list itself, and the state is rechecked.
		neighbours = value;
		CheckNeighbours ();
	}
	public void AddNeighbour(BlockData value, bool checkNeighbours = true){
		if (neighbours == null) {
			neighbours = new List<BlockData> ();
		}
		// Duplicates are judged by BlockData equality through Contains.
		if (!neighbours.Contains (value)) {
			neighbours.Add (value);
		}
		if (checkNeighbours) {
			CheckNeighbours ();
		}
	}
	public void RemoveNeighbour(BlockData value, bool checkNeighbours = true){
		if (neighbours != null) {
			foreach (BlockData neighbour in neighbours) {
				// Matches on level, x and y, not on object identity, and removes only the first
				// match. The break is needed because changing a list inside foreach throws on the
				// next step.
				if (neighbour.level == value.level && neighbour.x == value.x && neighbour.y == value.y) {
					neighbours.Remove (neighbour);
					break;
				}
			}
		}
		if (checkNeighbours) {
			CheckNeighbours ();
		}
	}
	public void CheckNeighbours(){
		// Empty cells, obstacles and heavy blocks keep their state here.
		if(state ==  BlockElementState.EMPTY || data.type == BlockType.OBSTACLE || data.type == BlockType.HEAVY){
			return;
		}
		BlockData element = data.GetCopy ();
		if (isSliding) {
			element = slidingBlockData.GetCopy ();
		}
		bool hasSameNeighbours = false;
		// Uses the same edge rule as SetLinksBasedOnPosition but without the ACTIVE requirement.
		// Any same-level neighbour that is not an obstacle or heavy and meets an unblocked pair of
		// edges counts.
		foreach (BlockData neighbour in neighbours) {
			if (neighbour.type == BlockType.OBSTACLE || neighbour.type == BlockType.HEAVY) {
				continue;
			}
			if (neighbour.level == element.level) {
				if (neighbour.position.y < element.position.y && !element.GetBlockedLinksData ().top && !neighbour.GetBlockedLinksData ().bottom) {
					hasSameNeighbours = true;
				} else if (neighbour.position.y > element.position.y && !element.GetBlockedLinksData ().bottom && !neighbour.GetBlockedLinksData ().top) {
					hasSameNeighbours = true;
				}

				if (neighbour.position.x < element.position.x && !element.GetBlockedLinksData ().left && !neighbour.GetBlockedLinksData ().right) {
					hasSameNeighbours = true;
				} else if (neighbour.position.x > element.position.x && !element.GetBlockedLinksData ().right && !neighbour.GetBlockedLinksData ().left) {
					hasSameNeighbours = true;
				}
			}
		}
		// ACTIVE is set again even when the cell is already ACTIVE, which makes UpdateUICoroutine
		// run its ACTIVE-to-ACTIVE refresh. PASSIVE is set only on a change, so a PREPARING cell
		// with no match also becomes PASSIVE.
		if (hasSameNeighbours) {
			SetState (BlockElementState.ACTIVE);
		} else if (state != BlockElementState.PASSIVE) {
			SetState (BlockElementState.PASSIVE);
		}
	}
	public List<BlockData> GetNeighbours(){
		// Creates the list on first use so callers never get null.
		if (neighbours == null) {
			neighbours = new List<BlockData> ();
		}
		return neighbours;
	}
	public List<BlockData> GetNeighboursRecursive(List<BlockData> existingNeighbours, bool filterByLevelAndType){
		// Collects this cell's data plus connected blocks. Each direct neighbour not yet collected
		// that faces an unblocked pair of edges is added together with GetChainList's results for
		// it, with the level and type filter when requested. Distinct then drops duplicates.
		// Unlike CheckNeighbours, this uses the stored data even while sliding.
		List<BlockData> myNeighbours = new List<BlockData> ();
		myNeighbours.AddRange (existingNeighbours);
		if (!myNeighbours.Contains (data)) {
			myNeighbours.Add (data);
		}
		foreach (BlockData neighbour in GetNeighbours()) {
			if (myNeighbours.Contains (neighbour)) {
				continue;
			}

			bool hasSameNeighbours = false;
			if (neighbour.position.y < data.position.y && !data.GetBlockedLinksData ().top && !neighbour.GetBlockedLinksData ().bottom) {
				hasSameNeighbours = true;
			} else if (neighbour.position.y > data.position.y && !data.GetBlockedLinksData ().bottom && !neighbour.GetBlockedLinksData ().top) {
				hasSameNeighbours = true;
			}

			if (neighbour.position.x < data.position.x && !data.GetBlockedLinksData ().left && !neighbour.GetBlockedLinksData ().right) {
				hasSameNeighbours = true;
			} else if (neighbour.position.x > data.position.x && !data.GetBlockedLinksData ().right && !neighbour.GetBlockedLinksData ().left) {
				hasSameNeighbours = true;
			}

			if (!hasSameNeighbours) {
				continue;
			}

			if (filterByLevelAndType) {
				if (data.level == neighbour.level && neighbour.type != BlockType.OBSTACLE && neighbour.type != BlockType.HEAVY) {
					myNeighbours.Add (neighbour);
					myNeighbours.AddRange (GameBoardController.GetInstance ().GetChainList (neighbour, myNeighbours));
				}
			} else {
				myNeighbours.Add (neighbour);
				myNeighbours.AddRange (GameBoardController.GetInstance ().GetChainList (neighbour, myNeighbours));
			}
		}
		myNeighbours = myNeighbours.Distinct ().ToList ();
		return myNeighbours;
	}

	protected bool HasSameNeighbours(List<BlockData>newNeighbours){
		// Gives false as soon as the new list is longer than the current one, or an entry at the
		// same index and position has a different level. Entries at the same index but a different
		// position do not count as a difference. An empty new list gives true.
		bool hasSameNeighbours = true;
		for (int i = 0; i < newNeighbours.Count; i++) {
			if (i < GetNeighbours ().Count) {
				
				if (GetNeighbours () [i].position.x == newNeighbours [i].position.x) {
					if (GetNeighbours () [i].position.y == newNeighbours [i].position.y) {
						if (GetNeighbours () [i].level != newNeighbours [i].level) {
							hasSameNeighbours = false;
							break;
						}              
					}
				}
				
			} else {
				hasSameNeighbours = false;
				break;
			}
		}  
		return hasSameNeighbours;
	}
}
