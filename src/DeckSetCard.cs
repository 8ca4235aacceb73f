/// <summary>
/// Shows one card in a deck view and routes clicks into follow-up modals. Init puts the card image
/// at a fixed offset and quarter scale, keeps the status and sets the leader icon. With a null
/// prefab it reuses the existing image. A click opens the detail modal, and its callback closes it.
/// Sell, level-up and craft each open another modal: level-up and craft share the variety prefab,
/// flagged true or false. Each follow-up's completion callback refreshes and then closes that
/// modal. The refresh looks up the user's card by cardId and calls Init again with no prefab,
/// keeping the icon's current state. If the card is not found, the view is left unchanged.
/// </summary>
public class DeckSetCard : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject LeaderIcon;

	[UnityEngine.TooltipAttribute("GameObject")]
	[UnityEngine.SerializeField]
	[UnityEngine.HeaderAttribute("カード詳細モーダル")]
	private UnityEngine.GameObject cardDetilModalPrefab;

	[UnityEngine.SerializeField]
	[UnityEngine.TooltipAttribute("GameObject")]
	private UnityEngine.GameObject cardSellModalPrefab;

	[UnityEngine.SerializeField]
	[UnityEngine.TooltipAttribute("GameObject")]
	private UnityEngine.GameObject cardVarietyModalPrefab;

	private CardStatus m_cardStatus;

	private CardImageUI m_cardImageUI;

	public void Init(CardImageUI CardImagePrefab, CardStatus cardStatus, bool isLeader)
	{
		if(CardImagePrefab != null)
		{
			m_cardImageUI = (UnityEngine.Object.Instantiate(CardImagePrefab) as CardImageUI);
			m_cardImageUI.transform.SetParent(transform, false);
			m_cardImageUI.transform.localPosition = new UnityEngine.Vector3(0f, -10f, 0f);
			m_cardImageUI.transform.localScale = new UnityEngine.Vector3(0.25f, 0.25f);
		}
		m_cardStatus = cardStatus;
		m_cardImageUI.SetStatus(cardStatus);
		LeaderIcon.SetActive(isLeader);
	}

	public void OnClickButton()
	{
		UnityEngine.GameObject modal = ModalWindow.ModalObject(cardDetilModalPrefab, "Modal BG", "Modal Main", null, null);
		CardDetailModal detailModal = modal.GetComponent<CardDetailModal>();
		detailModal.Init(m_cardStatus, delegate(CardDetailModal.ButtonType buttontype, CardStatus cardStatus)
		{
			ModalWindow.SetClose(modal);
			switch(buttontype)
			{
				case CardDetailModal.ButtonType.OpenSell:
				{
					ModalWindow.SetClose(modal);
					UnityEngine.GameObject modal3 = ModalWindow.ModalObject(cardSellModalPrefab, "Modal BG", "Modal Main", null, null);
					modal3.GetComponent<CardSellModal>().Init(cardStatus, delegate
					{
						ResetCardView();
						ModalWindow.SetClose(modal3);
					});
					break;
				}
				case CardDetailModal.ButtonType.OpenLevelup:
				{
					UnityEngine.GameObject modal2 = ModalWindow.ModalObject(cardVarietyModalPrefab, "Modal BG", "Modal Main", null, null);
					modal2.GetComponent<CardVarietyModal>().Init(cardStatus, true, delegate
					{
						ResetCardView();
						ModalWindow.SetClose(modal2);
					});
					break;
				}
				case CardDetailModal.ButtonType.OpenCraft:
				{
					UnityEngine.GameObject modal4 = ModalWindow.ModalObject(cardVarietyModalPrefab, "Modal BG", "Modal Main", null, null);
					modal4.GetComponent<CardVarietyModal>().Init(cardStatus, false, delegate
					{
						ResetCardView();
						ModalWindow.SetClose(modal4);
					});
					break;
				}
			}
		}, false);
	}

	private void ResetCardView()
	{
		CardStatus cardStatus = SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find((CardStatus data) => data.cardId == m_cardStatus.cardId);
		if (cardStatus != null)
		{
			Init(null, cardStatus, LeaderIcon.activeSelf);
		}
	}
}
