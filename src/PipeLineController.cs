/*
 * Keeps an ordered list of block elements under this transform. Index 0 is the block placed next,
 * each slot sits 1.2 units further right, indices 1 to 4 are shown at 0.8 scale, and index 5
 * onward is hidden. A grab takes the front element, animates it and destroys it later, optionally
 * appends a new random block, then slides every element into its new slot. The static methods work
 * through the instance set in Awake, and the whole queue starts at zero scale until Show runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The queue of coming blocks, shown as block elements in the preparing state; the front one is
/// the next to fill the board.
/// </summary>
public class PipeLineController : MonoBehaviour
{
	protected const int VISIBLE_ELEMENTS = 5;
	protected const int INITIAL_ELEMENTS = 5;
	protected const float ELEMENT_SPACING = 1.2f;
	protected const float NEXT_ELEMENTS_SCALE = 0.8f;

	protected static PipeLineController instance;

	/// <summary>
	/// When false, grabs do not refill the queue; it shrinks by one per grab until
	/// GrabCurrentBlockData returns null.
	/// </summary>
	public static bool shouldCreateRandomBlocks = true;
	/// <summary>
	/// Static, so the front element's scale and the 0.8 scale of the next ones are shared by every
	/// instance.
	/// </summary>
	public static Vector3 initialScale = new Vector3(1, 1, 1);

	protected List<BlockElementController> elementsList = new List<BlockElementController>();
	protected Vector3 visibleScale;
	/// <summary>
	/// Zero width and height hide an element while z stays at 1.
	/// </summary>
	protected Vector3 hiddenScale = new Vector3(0, 0, 1);

	protected void Awake()
	{
		instance = this;
		// Captures the scale set in the scene before hiding it, so Show can animate back to that
		// scale; this must come before the next line.
		visibleScale = transform.localScale;
		transform.localScale = hiddenScale;
	}

	public static PipeLineController GetInstance()
	{
		return instance;
	}

	public void Show()
	{
		AnimatorExecutive.AnimateScale(this, gameObject, visibleScale, AnimationsDurationsModel.PIPELINE_SHOW, Ease.EaseOutSine);
	}

	public void Hide()
	{
		AnimatorExecutive.AnimateScale(this, gameObject, hiddenScale, 0.3f, Ease.EaseInSine);
	}

	public void EraseElements()
	{
		foreach (BlockElementController element in elementsList)
		{
			// Unparenting removes the element from this transform's children at once, because
			// Destroy only takes effect at the end of the frame.
			element.transform.SetParent(null);
			Destroy(element.gameObject);
		}
		elementsList.Clear();
	}

	public static void CreateInitialElements()
	{
		instance.EraseElements();

		for (int i = 0; i < INITIAL_ELEMENTS; i++)
		{
			// The first argument is true only for index 0; every initial block is added with its
			// initial flag set.
			instance.AddElement(BlockGenerationModel.GenerateRandomBlockData(i == 0, true), true);
		}
	}

	public static void LoadSavedData(List<BlockData> list)
	{
		instance.EraseElements();

		foreach (BlockData data in list)
		{
			instance.AddElement(data, true);
		}
	}

	public static List<BlockData> GetDataList()
	{
		List<BlockData> list = new List<BlockData>();
		foreach (BlockElementController element in instance.elementsList)
		{
			list.Add(element.GetData().GetCopy());
		}
		return list;
	}

	public static BlockData GetCopyOfCurrentBlockData()
	{
		if (instance.elementsList.Count == 0)
		{
			return null;
		}
		return instance.elementsList[0].GetData().GetCopy();
	}

	public static BlockData GrabCurrentBlockData(bool initialLoad)
	{
		if (instance.elementsList.Count == 0)
		{
			return null;
		}

		BlockElementController front = instance.elementsList[0];
		// Removed at once, so the following block becomes index 0 while the grabbed one is still
		// animating.
		instance.elementsList.RemoveAt(0);

		BlockData data = front.GetData().GetCopy();
		front.AnimateInPipeLineAtGrab();
		// The grabbed element is destroyed after the PIPELINE_BLOCK_GRAB duration, once its grab
		// animation has had time to play.
		instance.StartCoroutine(instance.DestroyAfterGrab(front.gameObject));

		if (shouldCreateRandomBlocks)
		{
			// The new block goes to the end; with 5 elements, 4 remain after the grab and the new
			// one takes index 4 at 0.8 scale.
			instance.AddElement(BlockGenerationModel.GenerateRandomBlockData(false, initialLoad), initialLoad);
		}

		// Runs after the add so every slot shifts left: the element at x = 1.2 moves to x = 0 and
		// grows to full scale.
		instance.MoveElements();

		// No reveal dialog is triggered during the initial load.
		if (!initialLoad)
		{
			instance.RevealFrontBlockType();
		}

		return data;
	}

	public static void AnimateBlockAtInputDown()
	{
		if (instance.elementsList.Count > 0)
		{
			instance.elementsList[0].AnimateInPipeLineAtInputDown();
		}
	}

	public static void AnimateBlockAtInputUp()
	{
		if (instance.elementsList.Count > 0)
		{
			instance.elementsList[0].AnimateInPipeLineAtInputUp();
		}
	}

	protected void AddElement(BlockData data, bool initialBlock)
	{
		GameObject newElement = Instantiate(Resources.Load(PrefabsModel.BlockElement)) as GameObject;
		newElement.transform.SetParent(transform);
		// Starts invisible; AnimateInPipelineCreate then grows it to the scale of its slot.
		newElement.transform.localScale = hiddenScale;

		BlockElementController elementController = newElement.GetComponent<BlockElementController>();
		BlockData elementData = data.GetCopy();
		// The data position is reset to zero because the element's place comes from its transform.
		elementData.position = Vector2.zero;
		elementController.SetData(elementData, true);
		elementController.SetInitialScale(initialScale);

		// Read before Add, so index equals the new element's position in the list.
		int index = elementsList.Count;
		elementsList.Add(elementController);
		newElement.transform.localPosition = GetElementPosition(index);
		elementController.AnimateInPipelineCreate(GetElementScale(index), initialBlock);
	}

	protected void MoveElements()
	{
		for (int i = 0; i < elementsList.Count; i++)
		{
			elementsList[i].AnimateInPipeline(GetElementPosition(i), GetElementScale(i));
		}
	}

	protected Vector3 GetElementPosition(int index)
	{
		// z is -1 for every slot; for example, index 3 gives x = 3.6.
		return new Vector3(index * ELEMENT_SPACING, 0, -1);
	}

	/// <summary>
	/// For example, index 0 gives full scale, index 2 gives 0.8 of it, and index 5 gives hidden
	/// scale.
	/// </summary>
	protected Vector3 GetElementScale(int index)
	{
		if (index == 0)
		{
			return initialScale;
		}
		if (index < VISIBLE_ELEMENTS)
		{
			return initialScale * NEXT_ELEMENTS_SCALE;
		}
		return hiddenScale;
	}

	protected IEnumerator DestroyAfterGrab(GameObject element)
	{
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(AnimationsDurationsModel.PIPELINE_BLOCK_GRAB);
		element.transform.SetParent(null);
		Destroy(element);
	}

	/// <summary>
	/// The first time a block type reaches the front during play, its dialog explains it.
	/// </summary>
	protected void RevealFrontBlockType()
	{
		// When the method returns early here, the revealed flag stays unset, so the type can still
		// be revealed on a later grab.
		if (elementsList.Count == 0 || GameStateManager.currentState != GameState.PLAYING || GameModel.gameModeData.mode == GameMode.TUTORIAL)
		{
			return;
		}

		BlockData front = elementsList[0].GetData();
		if (BlockTypeModel.GetBlockTypeRevealed(front.type))
		{
			return;
		}

		// Marked as revealed before the dialog opens, so each type shows its dialog at most once
		// while the flag stays set.
		BlockTypeModel.SetBlockTypeRevealed(front.type);
		BlockTypeDialogController.GetInstance().SetData(front.GetCopy());
		BlockTypeDialogController.GetInstance().UpdateUI();
		BlockTypeDialogController.GetInstance().GetComponent<AnimatingDialogController>().Show();
	}
}
