/*
 * Spawns the card views for both hands and the local player's energy gauge, posing cards by
 * blending between three anchor rects per side. Initialize must run first: it resets the shared
 * reserve index and creates the gauge. SetPlayer stores each side's hand list, which the coroutine
 * started by BattleStart reads after a 0.5 s wait to deal the cards. ViewDrawCard spawns one drawn
 * card. ViewEnergyFloat turns the local player's energy into a fill ratio for each hand card; the
 * enemy branches do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BattleMainType;

public class BattleHandCardsCanvas : MonoBehaviour {
	#region canvasCardMoveType
	/// <summary>
	/// Pose keys for GetCardTransform: the stock values copy a draw rect, while the hand values are
	/// blended from three anchor rects.
	/// </summary>
	public enum CARD_TRANSFORM
	{
		YOUR_STOCK,
		ENEMY_STOCK,
		YOUR_HAND,
		ENEMY_HAND,
	}
	#endregion

	private BattleMain battleMain;
	
	#region prefab
	[SerializeField, Tooltip("カードprefab")]
	private GameObject battleHandCardUIObject;
	[SerializeField, Tooltip("エネルギーprefab")]
	private GameObject battleEnergyUI = null;

	#endregion
	
	#region mainRect
	/// <summary>
	/// カード配置 transform.SetParent 用
	/// </summary>
	[SerializeField, Header("カード、プレイヤー配置"), Tooltip("カード配置 transform.SetParent 用")]
	private RectTransform mainRect;
	public RectTransform MainRect {
		get {return this.mainRect;}
	}
	/// <summary>
	/// UI配置 transform.SetParent 用
	/// </summary>
	[SerializeField, Tooltip("UI配置 transform.SetParent 用"), Header("エネルギー、ダメージ、SP矢印")]
	private RectTransform mainUIRect;
	public RectTransform MainUIRect {
		get {return this.mainUIRect;}
	}
	#endregion
	#region RectTransform
	
	[Space, SerializeField, Tooltip("山札>プール"), Header("自分のドロー座標 RectTransform")]
	private RectTransform playerDrawRect;

	[SerializeField, Tooltip("山札>プール"), Header("相手のドロー座標 RectTransform")]
	private RectTransform enemyDrawRect;


	[SerializeField, Tooltip("自分の左"), Header("手札座標 RectTransform")]
	private RectTransform small1CardRect;
	[SerializeField, Tooltip("自分の中")]
	private RectTransform small2CardRect;
	[SerializeField, Tooltip("自分の右")]
	private RectTransform small3CardRect;

	[SerializeField, Tooltip("相手の左")]
	private RectTransform enemy1CardRect;
	[SerializeField, Tooltip("相手の中")]
	private RectTransform enemy2CardRect;
	[SerializeField, Tooltip("相手の右")]
	private RectTransform enemy3CardRect;

 
	[Space, SerializeField, Header("エネルギー座標 RectTransform")]
	private RectTransform energy1Rect = null;
	[SerializeField]
	private RectTransform energy2Rect = null;

	/// <summary>
	/// Local player's gauge, created in Initialize; ViewEnergyFloat and ViewUseEnergy dereference
	/// it.
	/// </summary>
	private BattleEnergyUI	energy1UI	= null;
	
	#endregion
	

	/// <summary>
	/// A local pose (position, scale, rotation) applied to a card's RectTransform.
	/// </summary>
	private class CardTransform{
		public Vector3 position;
		public Vector3 scale;
		public Quaternion rotation;
	}

	
	/// <summary>
	/// These hold the player's own list objects, not copies, so later changes to a hand are visible
	/// here.
	/// </summary>
	private List<BattleMain.BattleCard> playerHandCards;
	private List<BattleMain.BattleCard> enemyHandCards;
	public bool CanvasRaycasterEnabled{
		get {return this.GetComponent<GraphicRaycaster>().enabled;}
		set {this.GetComponent<GraphicRaycaster>().enabled = value;}
	}

	public void Initialize(BattleMain script){
		this.battleMain = script;
		// The index is static and outlives a battle, so each new canvas clears any stale
		// reservation.
		BattleHandCardUI.PutReserveCardIndex = 0;
		
		var PlayerUI1 = GameObject.Instantiate(battleEnergyUI);
		PlayerUI1.transform.SetParent(this.MainUIRect, false);
		PlayerUI1.transform.position = this.energy1Rect.position;
		this.energy1UI	= PlayerUI1.GetComponent<BattleEnergyUI>();
		this.energy1UI.Initialize(true);
	}

	public void ViewEnergyFloat(BattleMain.BattlePlayer player)
	{
		if (player.isThisSide){
			energy1UI.ViewEnergyFloatValue(player.energy_f, player.energy_up);

			//手札コストのフロート表示
			foreach(BattleMain.BattleCard card in player.handCards) {
				if (card.battleCardObject != null) {
					BattleHandCardUI handCardUI = card.battleCardObject.GetComponent<BattleHandCardUI>();
					if (handCardUI != null) {
						float fCost = card.Cost;
						// The fill is energy divided by the card's cost, capped at 1. With 3
						// energy, a cost of 4 and 1 incoming, the card shows 0.75 plus an extra
						// 0.25. With 6 energy the fill caps at 1.0, which takes the card's flash
						// branch.
						float fenergy = Mathf.Min(1.0f, player.energy_f / fCost);
						float fup = player.energy_up / fCost;

						handCardUI.ViewEnergyFloatValue(fenergy, fup);
					}
				}
			}
		}else{
		}
	}

	public void ViewUseEnergy(bool isThisSide, int num){
		if (isThisSide){
			energy1UI.ViewEnergyUseValue(num);
		}else{
		}
	}

	public void SetPlayerCards(BattleMain.BattlePlayer player)
	{
	}

	public void SetPlayer(BattleMain.BattlePlayer player)
	{
		if (player.isThisSide) {
			this.playerHandCards = player.handCards;
		} else {
			this.enemyHandCards = player.handCards;
		}
	}
	
	/// <summary>
	/// Ignores isSkip and reports a fixed 1 s, while the coroutine keeps running on its own.
	/// </summary>
	public float BattleStart(bool isSkip)
	{
		this.StartCoroutine(this.CoroutineBattleStart());
		return 1f;
	}

	private IEnumerator CoroutineBattleStart(){
		yield return new BattleWait(0.5f);
		this.mainRect.GetComponent<Image>().enabled = false;
		// Both hand lists must have been set through SetPlayer before this point. handPosition is
		// 1-based, so position 1 maps to slot index 0.
		foreach (BattleMain.BattleCard card in this.playerHandCards)
		{
			this.AddCard(true, card, 0, card.handPosition-1);
		}
		
		foreach (BattleMain.BattleCard card in this.enemyHandCards)
		{
			this.AddCard(false, card, 0, card.handPosition-1);
		}
		
	}

	
	/// <summary>
	/// Always returns 1 s, whatever AddCard's wait turns out to be.
	/// </summary>
	public float ViewDrawCard(bool isSkip, BattleMain.BattlePlayer drawPlayer, BattleMain.BattleCard drawCard){
		float time = 1f;
        this.StartCoroutine(DrawCard2(drawPlayer, drawCard));
        
        return time;
	}

    IEnumerator DrawCard2(BattleMain.BattlePlayer drawPlayer, BattleMain.BattleCard drawCard){
         float time = this.AddCard(drawPlayer.isThisSide, drawCard, 2, drawCard.handPosition-1);
        yield return new BattleWait(time);
    }
    
	/// <summary>
	/// Sets battleCardObject, which ViewEnergyFloat reads to reach each card's view. Animation
	/// types 0 and 2 run the same 0.5 s tween from the draw rect to the hand pose. Any other type
	/// leaves the prefab's pose and returns 0.
	/// </summary>
	private float AddCard(bool isThisSide, BattleMain.BattleCard card, int animationType, int index = 0){
		
		//手札上面カードのプレファブ生成
		var cardObject = GameObject.Instantiate(this.battleHandCardUIObject);
		//カードのゲームオブジェクト親
		float waitTime = 0;
		cardObject.transform.SetParent(this.mainRect, false);
		
		BattleHandCardUI handCardUI = cardObject.GetComponent<BattleHandCardUI>();
		handCardUI.Initialize(this.battleMain);
		handCardUI.SetBattleCardStatus(card);
		card.battleCardObject = cardObject;
		if (animationType == 0) {
			handCardUI.CardImageUI.Type = CARD_IMAGE_TYPE.BATTLE_HAND;
			RectTransform cardRect = cardObject.GetComponent<RectTransform>();
			CARD_TRANSFORM fromType;
			CARD_TRANSFORM toType;
			if (isThisSide) {
				fromType = CARD_TRANSFORM.YOUR_STOCK;
				toType = CARD_TRANSFORM.YOUR_HAND;
			} else {
				fromType = CARD_TRANSFORM.ENEMY_STOCK;
				toType = CARD_TRANSFORM.ENEMY_HAND;
			}

			
			waitTime = 0.5f;

			CardTransform fromTransform;
			this.GetCardTransform(fromType, index, out fromTransform);

			CardTransform toTransform;
			this.GetCardTransform(toType, index, out toTransform);

			cardRect.localPosition = fromTransform.position;
			cardRect.localScale = fromTransform.scale;
			cardRect.localRotation = fromTransform.rotation;
			
			GoTweenConfig tween = new GoTweenConfig();
			tween.localPosition(toTransform.position);
			tween.scale(toTransform.scale);
			tween.localRotation(toTransform.rotation);
			tween.setEaseType(GoEaseType.QuadInOut);
			GoTween tween_t = new GoTween(cardRect, 0.5f, tween);
			GoTweenChain tweenChain = new GoTweenChain();
			tweenChain.append(tween_t);
			tweenChain.autoRemoveOnComplete = true;
			tweenChain.timeScale = BattleWait.timeScale;
			tweenChain.play();
			
		}
		else if (animationType == 2) 
		{
			handCardUI.CardImageUI.Type = CARD_IMAGE_TYPE.BATTLE_HAND;
			RectTransform cardRect = cardObject.GetComponent<RectTransform>();
			CARD_TRANSFORM fromType;
			CARD_TRANSFORM toType;
			if (isThisSide) {
				fromType = CARD_TRANSFORM.YOUR_STOCK;
				toType = CARD_TRANSFORM.YOUR_HAND;
			} else {
				fromType = CARD_TRANSFORM.ENEMY_STOCK;
				toType = CARD_TRANSFORM.ENEMY_HAND;
			}
			
			waitTime = 0.5f;

			CardTransform fromTransform;
			this.GetCardTransform(fromType, index, out fromTransform);

			CardTransform toTransform;
			this.GetCardTransform(toType, index, out toTransform);

			cardRect.localPosition = fromTransform.position;
			cardRect.localScale = fromTransform.scale;
			cardRect.localRotation = fromTransform.rotation;

			GoTweenConfig tween = new GoTweenConfig();
			tween.localPosition(toTransform.position);
			tween.scale(toTransform.scale);
			tween.localRotation(toTransform.rotation);
			tween.setEaseType(GoEaseType.QuadInOut);
			GoTween tween_t = new GoTween(cardRect.transform, 0.5f, tween);
			GoTweenChain tweenChain = new GoTweenChain();
			tweenChain.append(tween_t);
			tweenChain.autoRemoveOnComplete = true;
			tweenChain.timeScale = BattleWait.timeScale;
			tweenChain.play();
		}

		return waitTime;
	}

	void Update(){
	}


	/// <param name="type">Type.</param>
	/// <param name="num">Num.</param>
	private void GetCardTransform(CARD_TRANSFORM type, int num, out CardTransform cardTransform)
	{
		if (type == CARD_TRANSFORM.YOUR_STOCK)
		{
			cardTransform = new CardTransform();
			cardTransform.position = playerDrawRect.localPosition;
			cardTransform.scale = playerDrawRect.localScale;
			cardTransform.rotation = playerDrawRect.localRotation;
			return;
		}else if (type == CARD_TRANSFORM.ENEMY_STOCK){
			cardTransform = new CardTransform();
			cardTransform.position = enemyDrawRect.localPosition;
			cardTransform.scale = enemyDrawRect.localScale;
			cardTransform.rotation = enemyDrawRect.localRotation;
			return;
		}
		
		// The hand size is fixed at 4, so maxIndex is 3 and p reduces to num/3. Slot 1 gives
		// 0.333, below half, so it is doubled to 0.667 between t1 and t2. Slot 2 gives 0.667,
		// which maps to 0.333 between t2 and t3. Position and scale extrapolate for p outside 0–1,
		// but Quaternion.Lerp clamps.
		int handNum = 4;
		float p;
		float maxIndex = Mathf.Max(handNum - 1, 3);
		p = 0.5f - (handNum - 1) / (maxIndex * 2) + (float) num / maxIndex;
		RectTransform t1 = this.small1CardRect;
		RectTransform t2 = this.small2CardRect;
		// The own-hand rects are defaults, so any type other than ENEMY_HAND uses them.
		RectTransform t3 = this.small3CardRect;
		if (type == CARD_TRANSFORM.YOUR_HAND)
		{
			t1 = this.small1CardRect;
			t2 = this.small2CardRect;
			t3 = this.small3CardRect;
		} else if (type == CARD_TRANSFORM.ENEMY_HAND)
		{
			t1 = this.enemy1CardRect;
			t2 = this.enemy2CardRect;
			t3 = this.enemy3CardRect;
		}

		cardTransform = new CardTransform();
		if (p < 0.5) {
			p *= 2;
			cardTransform.position = (t1.localPosition * (1-p) + t2.localPosition * p);
			cardTransform.scale = (t1.localScale * (1-p) + t2.localScale * p);
			cardTransform.rotation = Quaternion.Lerp(t1.localRotation, t2.localRotation, p);
		}else{
			p = (p-0.5f) * 2;
			cardTransform.position = (t2.localPosition * (1-p) + t3.localPosition * p);
			cardTransform.scale = (t2.localScale * (1-p) + t3.localScale * p);
			cardTransform.rotation = Quaternion.Lerp(t2.localRotation, t3.localRotation, p);
		}
	}
}
