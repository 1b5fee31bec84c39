/*
 * Rebuilds a row of preview items from a challenge's pipeline: UpdateUI stops any build in
 * progress, destroys the existing children and then adds one item per pipeline block, with a wait
 * of 0.2 between items, each growing from zero scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengePipelinePreviewListController : MonoBehaviour {

	public GameObject pipelineItem;

	private ChallengeGameData data;

	void Start () {
	}

	public void UpdateUI(ChallengeGameData challengeGameData){
		StopCoroutine ("UpdateUICoroutine");
		ClearChildren ();
		this.data = challengeGameData;
		StartCoroutine ("UpdateUICoroutine");
	}

	private IEnumerator UpdateUICoroutine(){
		
		for (int i = 0; i < data.pipeline.Count; i++) {
			
			
			BlockData blockData = data.pipeline [i];
			GameObject newItem = GameObject.Instantiate (pipelineItem);
			newItem.transform.SetParent (transform);
			Vector3 itemScale = new Vector3 (1, 1, 1);
			// Starts at zero so AnimateAtCreate grows the item from nothing up to itemScale.
			newItem.transform.localScale = new Vector3 (0, 0, 0);
			newItem.GetComponent<ChallengePipelinePreviewItemController> ().SetData (blockData);
			newItem.GetComponent<ChallengePipelinePreviewItemController> ().AnimateAtCreate (itemScale);
			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue (0.2f);
		}
	}

	protected void ClearChildren ()
	{
		// Detaching before Destroy lowers childCount at once; Destroy alone is deferred to the end
		// of the frame, so the loop would otherwise never end.
		while (transform.childCount > 0) {
			Transform c = transform.GetChild (0);
			c.SetParent (null);
			GameObject.Destroy (c.gameObject);
		}
	}
}
