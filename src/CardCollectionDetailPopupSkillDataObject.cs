/*
 * Holds the two Text fields for one skill entry, a name and its data. It forwards press, release
 * and drag on the entry to optional UnityEvents and does not handle clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
public class CardCollectionDetailPopupSkillDataObject : MonoBehaviour ,IPointerDownHandler ,IPointerUpHandler , IDragHandler {
	public Text txtSkillName = null;
	public Text txtSkillData = null;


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
