/*
 * Fits the game board sprite to the screen and then lays out the canvas UI around it: the text
 * holder, the slide holder and three buttons. CalculateGameboardSizes derives the board scale from
 * the orthographic camera and stores world-unit and canvas-unit sizes in public static fields. It
 * then applies that scale and calls the per-element layout methods, which read those static
 * fields, so it must run before them. It runs in Awake and, because of ExecuteInEditMode, every
 * frame in the editor outside play mode. The static instance exposes the last awakened manager to
 * other scripts such as the slide holder.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[ExecuteInEditMode]
public class GameUIManager : MonoBehaviour{

	/// <summary>
	/// Width-to-height ratio above which the board width stops following the screen width and is
	/// capped to this fraction of the camera's visible height.
	/// </summary>
	protected const float				MAX_SCREEN_ASPECT								= 0.7f;
	/// <summary>
	/// Border scale relative to the board, so the border sprite extends just past the board edges.
	/// </summary>
	protected const float				GAMEBOARD_BORDER_SCALE							= 1.005f;

	/// <summary>
	/// Shared layout results written by CalculateGameboardSizes and read by the Calculate* methods;
	/// the Game fields are in world units, the Canvas fields in canvas units.
	/// </summary>
	public static Vector3				gameboardGameScale								= new Vector3();
	public static Vector3				gameboardGameSize								= new Vector3();
	public static Vector3				gameboardCanvasSize								= new Vector3();
	public static Vector3				gameboardBorderGameSize							= new Vector3();
	public static Vector3				gameboardBorderCanvasSize						= new Vector3();
	public static Vector3				pipelinePos										= new Vector3();
	/// <summary>
	/// After CalculateSlideHolder, slideHolderPos.y holds the anchor as a fraction of screen height
	/// and slideHolderSize holds the holder's width and height in canvas units.
	/// </summary>
	public static Vector3				slideHolderPos									= new Vector3();
	public static Vector3				slideHolderSize									= new Vector3();

	private static GameUIManager		instance										= null;

	public Canvas						mainCanvas										= null;
	public GameObject					header											= null;
	public GameObject					gameboardContent								= null;
	public GameObject					gameboard										= null;
	public GameObject					gameboardBorder									= null;
	public GameObject					gameboardOverlay								= null;
	public GameObject					pipeline										= null;
	public GameObject					pipelineBackground								= null;
	public GameObject					pipelineShadow									= null;
	public GameObject					slideHolder										= null;
	public GameObject					restartButton									= null;
	public GameObject					leaderboardsButton								= null;
	public GameObject					pauseButton										= null;
	public GameObject					textsHolder										= null;
	
	/// <summary>
	/// Scale used when measuring pipelineBackground for layout; it is passed in rather than read
	/// from the pipeline's transform.
	/// </summary>
	public Vector3 						pipelineScale									= new Vector3(0.4f, 0.4f, 1f);

	// --------------------------------------------------------------------

	void Awake(){
		// The instance is set before sizing so that callbacks reached during layout can find this
		// manager.
		instance = this;

		CalculateGameboardSizes();
	}

	public static GameUIManager GetInstance(){
		return instance;
	}

	public void Start(){

	}

	// --------------------------------------------------------------------

	protected void Update() {
		// In play mode sizing happens once in Awake; in edit mode it repeats each frame so the
		// scene view follows Game view resizes.
		if (Application.isEditor && !Application.isPlaying){
			CalculateGameboardSizes();
		}
	}

	public void CalculateGameboardSizes(){
		// double_size is the visible world width, the full orthographic height scaled by the
		// screen aspect. For example, with orthographicSize 5 on 1080x1920 it is 10 / 1920 * 1080
		// = 5.625; on 1920x1080 the aspect 1.78 exceeds 0.7, so using_size becomes 10 * 0.7 = 7.
		float main_aspect									= (float) Screen.width / (float) Screen.height;
		float double_size									= (Camera.main.orthographicSize * 2) / Screen.height * Screen.width;

		float using_size									= double_size;
		if (main_aspect > MAX_SCREEN_ASPECT){

			using_size 										= Camera.main.orthographicSize * 2 * MAX_SCREEN_ASPECT;
		}

		gameboardGameScale 									= gameboard.transform.localScale;
		// The board fills 90% of using_size. Both x and y divide by the sprite's width, so the
		// scale is uniform. For example, a sprite 5 units wide with using_size 5.625 gives 5.625 /
		// 5 * 0.9 = 1.0125. z keeps the board's current localScale.z.
		gameboardGameScale.x								= using_size / gameboard.GetComponent<SpriteRenderer>().sprite.bounds.size.x * 0.9f;
		gameboardGameScale.y								= using_size / gameboard.GetComponent<SpriteRenderer>().sprite.bounds.size.x * 0.9f;

		gameboardGameSize									= new Vector3();
		// Each component is multiplied by the sprite width, so x and y both hold the board's world
		// width, e.g. 1.0125 * 5 = 5.0625.
		gameboardGameSize									= gameboardGameScale * gameboard.GetComponent<SpriteRenderer>().sprite.bounds.size.x;

		gameboardBorderGameSize								= new Vector3();
		gameboardBorderGameSize								= gameboardGameScale * GAMEBOARD_BORDER_SCALE * gameboard.GetComponent<SpriteRenderer>().sprite.bounds.size.x;

		// Calculate the game size in terms of the canvas size
		gameboardCanvasSize 								= CalculateCanvasObjectSize(gameboard, gameboardGameScale);

		// Measures the border sprite's own bounds at the board scale enlarged by
		// GAMEBOARD_BORDER_SCALE.
		gameboardBorderCanvasSize							= CalculateCanvasObjectSize(gameboardBorder, gameboardGameScale * GAMEBOARD_BORDER_SCALE);

		// Make sure we aren't dividing by zero!
		if (!Single.IsNaN(gameboardGameScale.x) && !Single.IsNaN(gameboardGameScale.y)){
			// In play mode the scale goes through GameBoardController.SetVisibleScale. In edit
			// mode the board, overlay and border transforms are set directly.
			if (Application.isPlaying){
				gameboard.GetComponent<GameBoardController>().SetVisibleScale(gameboardGameScale);
			}else{
				gameboard.transform.localScale					= gameboardGameScale;
				gameboardOverlay.transform.localScale			= gameboardGameScale;
				gameboardBorder.transform.localScale			= gameboardGameScale * GAMEBOARD_BORDER_SCALE;
			}
			
			// These calls depend on gameboardBorderCanvasSize computed above, and
			// CalculateSlideHolder also resizes the SlideHolderUIController.
			CalculateTextsHolder();
			CalculateSlideHolder();
			CalculateRestartButton();
			CalculateLeaderboardButton();
			CalculatePauseButton();

		}
	}

	public void CalculatePipeline(){

	}
	 

	public void CalculateTextsHolder(){
		Vector3 										text_holder_pos				= textsHolder.GetComponent<RectTransform>().localPosition;
		// The reference width divided by the camera aspect gives the canvas height that spans the
		// full orthographic view. With a reference width of 1080 and aspect 0.5625 this is 1920,
		// and world y / orthographicSize * ratio / 2 converts a world y into canvas y.
		float 											ortho_canvas_ratio				= mainCanvas.GetComponent<CanvasScaler>().referenceResolution.x / Camera.main.aspect;
		
		text_holder_pos.x								= 0;
		// For example, content at y 2.5 with orthographicSize 5 gives 2.5 / 5 * 1920 / 2 = 480.
		// Half the border's canvas height is then added.
		text_holder_pos.y								= (gameboardContent.transform.localPosition.y / Camera.main.orthographicSize * ortho_canvas_ratio) / 2f;
		text_holder_pos.y								+= gameboardBorderCanvasSize.y / 2f;
		
		if (text_holder_pos.y == float.NaN){
			text_holder_pos.y								= 0;
		}
		
		textsHolder.GetComponent<RectTransform>().localPosition = text_holder_pos;

	}


	public void CalculateSlideHolder(){
		// Aspect ratio of the holder image's preferred size, used to derive the width from the
		// height.
		float 											base_size						= slideHolder.GetComponent<Image>().preferredWidth / slideHolder.GetComponent<Image>().preferredHeight;

		Vector3 										pipeline_size					= CalculateCanvasObjectSize(pipelineBackground, pipelineScale);
		// The height is enlarged in proportion to the shadow's vertical offset times the
		// pipeline's y scale, divided by 4, so the holder also spans the shadow.
		pipeline_size.y									+= pipeline_size.y * Mathf.Abs(pipelineShadow.transform.localPosition.y) * pipeline.transform.localScale.y / 4f;

		slideHolderSize.y								= pipeline_size.y;
		slideHolderSize.x								= slideHolderSize.y * base_size;
		slideHolder.GetComponent<RectTransform>().sizeDelta = slideHolderSize;

		slideHolderPos									= slideHolder.GetComponent<RectTransform>().localPosition;
		// Converts the pipeline's world y, nudged by a fifth of the shadow offset, into a 0..1
		// fraction of screen height as y / orthographicSize * 0.5 + 0.5. For example, pipeline y
		// -3, shadow y -0.5 and orthographicSize 5 give (-3.1 * 100 / 5 * 0.5 + 50) / 100 = 0.19.
		slideHolderPos.y								= ((pipeline.transform.localPosition.y + (pipelineShadow.transform.localPosition.y / 5f)) * 100f / Camera.main.orthographicSize * 0.5f + 50f) / 100f;

		// anchorMin and anchorMax are both set to this point, so the holder is anchored at one
		// point and its size comes from sizeDelta alone.
		Vector2 										calculated_origin				= new Vector2(0.5f, slideHolderPos.y);
		Vector2 										calculated_size					= new Vector2(0.5f, slideHolderPos.y);
		slideHolder.GetComponent<RectTransform>().anchorMin = calculated_origin;
		slideHolder.GetComponent<RectTransform>().anchorMax = calculated_size;

		// UpdateSize resizes the charger mask before ResetPositions reads that mask size.
		slideHolder.GetComponent<SlideHolderUIController>().UpdateSize(slideHolderSize);
		slideHolder.GetComponent<SlideHolderUIController>().ResetPositions();
	}

	public void CalculateRestartButton(){
		Vector3 										restart_button_pos				= restartButton.GetComponent<RectTransform>().localPosition;
		Vector3 										pipeline_size					= CalculateCanvasObjectSize(pipelineBackground, pipelineScale);
		float 											ortho_canvas_ratio				= mainCanvas.GetComponent<CanvasScaler>().referenceResolution.x / Camera.main.aspect;

		// The negated half-width difference aligns the button's left edge with the border's left
		// edge in canvas units.
		restart_button_pos.x							= (gameboardBorderCanvasSize.x / 2 - restartButton.GetComponent<RectTransform>().sizeDelta.x / 2) * -1;
		// The pipeline's y is converted to canvas units, then the pipeline height is added, the
		// button height subtracted, and the result halved.
		restart_button_pos.y							= ((pipeline.transform.localPosition.y / Camera.main.orthographicSize * ortho_canvas_ratio) + pipeline_size.y - restartButton.GetComponent<RectTransform>().sizeDelta.y)/ 2f;

		if (restart_button_pos.x == float.NaN){
			restart_button_pos.x							= 0;
		}

		restartButton.GetComponent<RectTransform>().localPosition = restart_button_pos;

	}

	public void CalculateLeaderboardButton(){
		Vector3 										leaderboard_button_pos			= leaderboardsButton.GetComponent<RectTransform>().localPosition;
		Vector3 										pipeline_size					= CalculateCanvasObjectSize(pipelineBackground, pipelineScale);
		float 											ortho_canvas_ratio				= mainCanvas.GetComponent<CanvasScaler>().referenceResolution.x / Camera.main.aspect;

		// This is computed like the restart button's position, so both land in the same spot when
		// their sizes match.
		leaderboard_button_pos.x						= (gameboardBorderCanvasSize.x / 2 - leaderboardsButton.GetComponent<RectTransform>().sizeDelta.x / 2) * -1;
		leaderboard_button_pos.y						= ((pipeline.transform.localPosition.y / Camera.main.orthographicSize * ortho_canvas_ratio) + pipeline_size.y - leaderboardsButton.GetComponent<RectTransform>().sizeDelta.y)/ 2f;

		if (leaderboard_button_pos.x == float.NaN){
			leaderboard_button_pos.x						= 0;
		}

		leaderboardsButton.GetComponent<RectTransform>().localPosition = leaderboard_button_pos;

	}

	public void CalculatePauseButton(){
		Vector3 										pause_button_pos				= pauseButton.GetComponent<RectTransform>().localPosition;
		Vector3 										pipeline_size					= CalculateCanvasObjectSize(pipelineBackground, pipelineScale);
		float 											ortho_canvas_ratio				= mainCanvas.GetComponent<CanvasScaler>().referenceResolution.x / Camera.main.aspect;

		// Mirrors the restart button's formula without negation, aligning the right edges.
		pause_button_pos.x								= gameboardBorderCanvasSize.x / 2 - pauseButton.GetComponent<RectTransform>().sizeDelta.x / 2;
		pause_button_pos.y								= ((pipeline.transform.localPosition.y / Camera.main.orthographicSize * ortho_canvas_ratio) + pipeline_size.y - pauseButton.GetComponent<RectTransform>().sizeDelta.y)/ 2f;

		if (pause_button_pos.x == float.NaN){
			pause_button_pos.x								= 0;
		}

		pauseButton.GetComponent<RectTransform>().localPosition = pause_button_pos;

	}

	/// <summary>
	/// Converts a sprite's world width at the given scale into canvas units, assuming the canvas
	/// spans the camera's full view. For example, a sprite 5 wide, orthographicSize 5, reference
	/// width 1080, scale 1.0125 and aspect 0.5625 give 5 / 5 * 1080 / 2 * 1.0125 / 0.5625 = 972.
	/// Height comes from the sprite's aspect ratio, so targetScale.y is ignored and z is 0.
	/// </summary>
	protected Vector3 CalculateCanvasObjectSize(GameObject target, Vector3 targetScale){
		Vector3 										returned_value					= new Vector3();

		// Change our size depending on our sprite
		Sprite 											target_sprite					= target.GetComponent<SpriteRenderer>().sprite;
		float 											target_ratio					= target_sprite.bounds.size.x / target_sprite.bounds.size.y;

		// First calculate the x value of the target
		float 											width							= target_sprite.bounds.size.x / Camera.main.orthographicSize * mainCanvas.GetComponent<CanvasScaler>().referenceResolution.x / 2 * targetScale.x / Camera.main.aspect;
		
		// Next calculate our height using the width and our scale
		float 											height							= width / target_ratio;
																
		returned_value									= new Vector2(width, height);

		return returned_value;
	}

	/// <summary>
	/// The reverse of CalculateCanvasObjectSize: converts a RectTransform's sizeDelta width into
	/// world units at the given scale. Height again comes from the Image sprite's aspect ratio.
	/// </summary>
	protected Vector3 CalculateGameObjectSize(GameObject target, Vector3 targetScale){
		Vector3 										returned_value					= new Vector3();

		// Change our size depending on our sprite
		Vector3 										target_size						= target.GetComponent<RectTransform>().sizeDelta;
		Sprite 											target_sprite					= target.GetComponent<Image>().sprite;
		float 											target_ratio					= target_sprite.bounds.size.x / target_sprite.bounds.size.y;

		// First calculate the x value of the target
		float 											width							= target_size.x / mainCanvas.GetComponent<CanvasScaler>().referenceResolution.x * Camera.main.orthographicSize * Camera.main.aspect * targetScale.x;
		
		// Next calculate our height using the width and our scale
		float 											height							= width / target_ratio;
		
		returned_value									= new Vector2(width, height);

		return returned_value;
	}

}
