/*
 * Base UI component that takes the event system's drag callbacks, from potential drag to end,
 * through empty virtual handlers for subclasses to override. The horizontal and vertical flags
 * both start as true.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
[SelectionBase]
[RequireComponent(typeof(RectTransform))]
[DisallowMultipleComponent]
public class DraggableUIObject : UIBehaviour,  IBeginDragHandler, IInitializePotentialDragHandler, IDragHandler, IEndDragHandler{

	protected bool horizontal = true;
	protected bool vertical = true;

	public virtual void OnInitializePotentialDrag(PointerEventData eventData)
	{
	}
	
	public virtual void OnBeginDrag(PointerEventData eventData)
	{
	}
	
	public virtual void OnEndDrag(PointerEventData eventData)
	{
	}
	
	public virtual void OnDrag(PointerEventData eventData)
	{
	}
}
