/*
 * Shows one card in a collection view and forwards pointer input from it. The EventSystem calls
 * the four explicit interface handlers, and each one fires its matching UnityEvent when one is
 * assigned. SettingCardView stores the given CardStatus, hands it to the child CardImageUI, and
 * then sets the grayout, lock, gauge and count text from it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CardCollectionCard : MonoBehaviour ,IPointerDownHandler ,IPointerUpHandler ,IPointerClickHandler ,IDragHandler {

	public GameObject cardImageUiParent = null;
	public GameObject cardImageUI = null;

	public Image imgGrayout = null;
	public Image imgLevel = null;
	public Image imgLock = null;
	public Image imgGauge = null;
	public Text txtCount = null;

	public CardStatus cardStatus = null;

	public UnityEvent eventClick = null;
	public UnityEvent eventDown = null;
	public UnityEvent eventUp = null;
	public UnityEvent eventDrag = null;


	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		// The null check lets the card run with no listener wired, and the event data is ignored.
		if (eventClick != null)
		{
			eventClick.Invoke();
		}
	}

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

	public void SettingCardView(CardStatus someCardStatus ,bool someGrayoutFlag ,int someNextCount)
	{
		cardStatus = someCardStatus;
		// cardImageUI must carry a CardImageUI component, because GetComponent is looked up again
		// on every call.
		cardImageUI.GetComponent<CardImageUI>().SetStatus(cardStatus, CARD_IMAGE_TYPE.COLLECTION);

		imgGrayout.gameObject.SetActive(someGrayoutFlag);
		imgLock.gameObject.SetActive((cardStatus.favorite == 0) ? false :true);


		// The gauge is the owned count over someNextCount. For example, 3 of 5 gives 0.6, and 7 of
		// 5 gives 1.4, which is clamped to 1.0. A zero divisor with a positive count gives
		// infinity, which also clamps to 1.
		float tmp = (float)cardStatus.num / (float)someNextCount;
		if (tmp >= 1.0f)
		{
			tmp = 1.0f;
		}

		imgGauge.fillAmount = tmp;

		// From level 3 up, the second number shows as dashes, while the gauge above still uses
		// someNextCount.
		if (cardStatus.lv >= 3)
		{
			txtCount.SetText("{0} / ‐‐",cardStatus.num);
		}
		else
		{
			txtCount.SetText("{0} / {1}",cardStatus.num , someNextCount);
		}
	}
}
