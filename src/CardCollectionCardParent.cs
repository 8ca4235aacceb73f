/*
 * Forwards press, release and drag on a container object to optional UnityEvents that can be
 * assigned in the Inspector. It does not implement click handling.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;
public class CardCollectionCardParent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	public GameObject objCardParent = null;

	/// <summary>
	/// Starts as an empty list, so it is not null unless something reassigns it.
	/// </summary>
	public List<GameObject> childList = new List<GameObject>();

	public UnityEvent eventDown = null;
	public UnityEvent eventUp = null;
	public UnityEvent eventDrag = null;

	/// <summary>
	/// Each handler ignores the PointerEventData and fires only when its event is assigned.
	/// </summary>
	void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
	{
		if (eventDown != null)
		{
			eventDown.Invoke();
		}
	}

	void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
	{
		if (eventUp != null)
		{
			eventUp.Invoke();
		}
	}

	void IDragHandler.OnDrag(PointerEventData eventData)
	{
		if (eventDrag != null)
		{
			eventDrag.Invoke();
		}
	}
}
