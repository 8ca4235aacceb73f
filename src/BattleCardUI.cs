/*
 * Shows a battle card's image and turns a press-and-hold into begin and end hold calls on the
 * battle controller. Pointer down starts a timer, which Update advances each frame. Once the timer
 * reaches the threshold the hold begins; pointer up or ToTrash ends it, but only if it had begun.
 * SetBattleCardStatus creates the image child on its first call and reuses it afterwards.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 場のカード (手札のカードの基底でもある)。カード画像 CardImageUI を持ち、長押しの間カードのスキルを見せる (IBattleCardUI)
/// </summary>
public class BattleCardUI : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	[SerializeField, Tooltip("カード画像 prefab (CardImageUI)")]
	protected GameObject cardImageUIObject;

	protected BattleMain.BattleCard battleCard;
	protected CardImageUI cardImageUI;

	private IBattleCardUI iBattleCard;
	private bool isPointerDown;
	private bool isHold;
	private float holdTime;

	public CardImageUI CardImageUI { get { return cardImageUI; } }

	public void Initialize(BattleMain script)
	{
		iBattleCard = script;
	}

	/// <summary>
	/// handCardObject: 場に出た手札のオブジェクト (この UI 自身)。その画像をそのまま使う。null なら画像を場の表示で作る
	/// </summary>
	public void SetBattleCardStatus(BattleMain.BattleCard battleCard, GameObject handCardObject)
	{
		this.battleCard = battleCard;
		// The image is built once. Later calls only replace battleCard, which ViewBattleRefresh
		// passes to the existing image.
		if (cardImageUI == null) {
			GameObject plateObject = Instantiate(cardImageUIObject);
			plateObject.transform.SetParent(transform, false);
			cardImageUI = plateObject.GetComponent<CardImageUI>();
			cardImageUI.SetStatus(battleCard.CardStatus, CARD_IMAGE_TYPE.BATTLE_FIELD);
		}
	}

	public void ViewBattleRefresh()
	{
		if (cardImageUI != null) {
			cardImageUI.ViewBattleRefresh(battleCard);
		}
	}

	// 捨て札へ: 開いているスキル表示を閉じる
	public void ToTrash()
	{
		if (isHold) {
			iBattleCard.IActionEndHoldCard(battleCard);
		}
		isPointerDown = false;
		isHold = false;
	}

	// 0.2秒押し続けたら長押し (BattleJobCardUI と同じ)
	protected void Update()
	{
		if (isPointerDown && !isHold) {
			holdTime += Time.deltaTime;
			// Until Initialize is called, iBattleCard is null and the hold never starts, although
			// the timer keeps counting while the pointer is down.
			if (holdTime >= 0.2f && iBattleCard != null) {
				isHold = true;
				iBattleCard.IActionBeginHoldCard(battleCard);
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		isPointerDown = true;
		isHold = false;
		holdTime = 0;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		isPointerDown = false;
		if (isHold) {
			isHold = false;
			iBattleCard.IActionEndHoldCard(battleCard);
		}
	}
}
