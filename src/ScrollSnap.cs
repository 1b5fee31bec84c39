/*
 * A horizontal strip of menu pages. OnBeginDrag records where the pointer went down, and OnEndDrag
 * compares how far it moved sideways with the threshold. ChangePage then slides the strip,
 * recolours the menu and moves the page indicators together, so all of these stay on the same
 * index.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The menu's pages (credits, classic, challenges, time trial): a drag past the threshold turns
/// one page and brings the page's colours.
/// </summary>
public class ScrollSnap : DraggableUIObject
{
	protected const int PAGES_COUNT = 4;
	protected const float DRAG_THRESHOLD = 100f;
	protected const float PAGE_DURATION = 0.3f;

	public static ScrollSnap instance;

	public int currentPageIndex = 1;
	public float pageWidth = 1080f;
	public PageIndicatorContentController pageIndicatorContent;

	protected Vector2 dragStartPosition;

	void Awake()
	{
		instance = this;
	}

	protected void Start()
	{
		// Shows the starting page by passing a duration of 0 to the position, colour and indicator
		// updates, rather than PAGE_DURATION.
		ChangePage(currentPageIndex, 0f);
	}

	public override void OnBeginDrag(PointerEventData eventData)
	{
		dragStartPosition = eventData.position;
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		float dragDistance = eventData.position.x - dragStartPosition.x;

		// A leftward drag (negative distance) of more than 100 pixels goes to the next page unless
		// already on the last, index 3; a rightward one goes back unless on index 0; drags of 100
		// or less leave the page unchanged.
		if (dragDistance < -DRAG_THRESHOLD && currentPageIndex < PAGES_COUNT - 1)
		{
			ChangePage(currentPageIndex + 1, PAGE_DURATION);
		}
		else if (dragDistance > DRAG_THRESHOLD && currentPageIndex > 0)
		{
			ChangePage(currentPageIndex - 1, PAGE_DURATION);
		}
	}

	protected void ChangePage(int index, float duration)
	{
		currentPageIndex = index;

		Vector3 position = transform.localPosition;
		// Page i sits at x = -i × pageWidth; with the default 1080, page 2 puts the strip at
		// -2160.
		position.x = -index * pageWidth;
		AnimatorExecutive.AnimatePosition(this, gameObject, position, duration, Ease.EaseOutSine);

		MenuUIManager.GetInstance().UpdateUIColors(index, duration);

		PageIndicatorController[] indicators = MenuUIManager.GetInstance().pageIndicatorObject.GetComponentsInChildren<PageIndicatorController>();
		for (int i = 0; i < indicators.Length; i++)
		{
			// The indicator whose position among the children of pageIndicatorObject matches the
			// page index is activated, so their order in the hierarchy must follow the page order.
			if (i == index)
			{
				indicators[i].Activate(duration);
			}
			else
			{
				indicators[i].Deactivate(duration);
			}
		}

		pageIndicatorContent.UpdateIndicatorIndex(index, duration);
	}
}
