/*
 * Shows one pipeline block as a colored image with its level number, and can grow itself into view
 * from its current scale when created.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengePipelinePreviewItemController : MonoBehaviour {

	public Image blockImage;
	public Text levelText;
	private BlockData data;
	/// <summary>
	/// Kept in a field because a coroutine started by name takes no argument.
	/// </summary>
	private Vector3 finalAnimateScale;

	private void UpdateUI(){
		// Without data the widgets keep their prefab appearance.
		if (data == null) {
			return;
		}
		Color levelTextColor = Color.black;
		// Black at 70% opacity for the level number.
		levelTextColor.a = 0.7f;
		blockImage.color = data.GetUnityColor();
		levelText.color = levelTextColor;
		levelText.text = data.level.ToString();

	}

	public void AnimateAtCreate(Vector3 finalScale){
		this.finalAnimateScale = finalScale;
		StopCoroutine ("AnimateAtCreateCoroutine");
		StartCoroutine ("AnimateAtCreateCoroutine");
	}

	protected IEnumerator AnimateAtCreateCoroutine(){
		Vector3 startingScale = transform.localScale;
		float elapsedTime = 0.0f;

		while (elapsedTime <= 1.0)
		{
			// Z comes straight from the target, so only x and y ease; from the list's zero start,
			// z jumps to the target on the first frame.
			Vector3 newScale = finalAnimateScale;
			newScale.x = Easing.EaseOutSine( startingScale.x,  finalAnimateScale.x, elapsedTime);
			newScale.y = Easing.EaseOutSine( startingScale.y,  finalAnimateScale.y, elapsedTime);
			transform.localScale = newScale;
			elapsedTime += Time.deltaTime/(0.2f);
			yield return null;
		}
		transform.localScale = finalAnimateScale;

		

		yield break;
	}

	public void SetData(BlockData value) {
		data = value;
		UpdateUI ();
	}
}
