/*
 * Lets the local player drag a hand card onto a battle field slot and plays the card's lift,
 * return and reserve animations. OnBeginDrag records the card's local position, rotation and
 * scale. The return tweens in PutSelectHoldCancel and toBeginDragTransformAnimation go back to
 * that recorded pose. While a drag is active, Update tests the pointer against the slots the
 * battle interface allows and reports each change. A drop either commits through IActionPutCard or
 * animates back and calls IActionPutCancel. The static PutReserveCardIndex is shared by every hand
 * card: while it is above zero, isPutPosition accepts no slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using BattleMainType;

//手札のスクリプト
public class BattleHandCardUI : BattleCardUI, IBeginDragHandler, IDragHandler, IEndDragHandler, ICanvasRaycastFilter
{
	public Transform CardImageTransform{
		get{return this.cardImageTransform;}
	}
	/// <summary>
	/// Set only in OnBeginDrag after every guard passes. IsRaycastLocationValid returns its
	/// negation, so a dragged card stops catching raycasts.
	/// </summary>
	private bool isDragging = false;
	private bool isPutReserve = false;//ドラッグ解除して持ち上げてるだけ
	/// <summary>
	/// Saved before SetAsLastSibling, so the lifted card draws above its siblings; the cancel, end
	/// and return paths restore it.
	/// </summary>
	private int siblingIndex;
	private float dragScale = 1.2f;
	private Transform cardImageTransform;
	private IBattleHandCardUI iBattle;
	private BattleMain battleMain;
	private RectTransform panelRectTransform;
	/// <summary>
	/// Offset from the card's centre to the pointer at drag start, in panel-local space. OnDrag
	/// subtracts it so the card does not jump to centre under the pointer.
	/// </summary>
	private Vector2 tapPosition;
	private Vector3 beginDragLocalPosition;
	private Vector3 beginDragLocalScale;
	private Quaternion beginDragLocalQuaternion;
	private Vector2 beginDragMeshSize;
	private Vector3 moveRotation3;
	private Vector3 oldLocalPosition;
	private Vector2 DragScreenPosition;
	/// <summary>
	/// Last drop state reported to the battle interface. Update compares against these so
	/// IActionPutSelect fires only on a change.
	/// </summary>
	private bool IsDragPut = false;
	private int DragPutPosition = 0;
	/// <summary>
	/// Shared by all hand cards. Zero means no card is waiting to be placed; PutReserve sets it to
	/// this card's index.
	/// </summary>
	private static int _putReserveCardIndex = 0;
	public static int PutReserveCardIndex{
		set {_putReserveCardIndex = value;}
		get {return _putReserveCardIndex;}
	}
	private bool isFlashed = false;

	/// <summary>
	/// Last energy level shown, including the upcoming part fup. It starts at 1, so a first call
	/// with 1.0 goes straight to the flash branch.
	/// </summary>
	private float _energy = 1.0f;
	
	public void Initialize(BattleMain script){
		this.battleMain = script;
		this.iBattle = script;
		// The parent rect is the coordinate space for pointer conversion and slot distance, so
		// Initialize must run before any drag.
		this.panelRectTransform = transform.parent.GetComponent<RectTransform>();
		base.Initialize (script);
	}
	
	/// <summary>
	/// Only own-side cards take the battleCard and apply its status to the image; enemy cards set
	/// just the image type and leave battleCard as it was. In both branches the image is scaled to
	/// 0.24 before SetParent with worldPositionStays false, so that local scale is kept.
	/// </summary>
	public void SetBattleCardStatus(BattleMain.BattleCard battleCard){
		if (battleCard.isThisSide) {
			this.battleCard = battleCard;
			GameObject plateObject = GameObject.Instantiate(cardImageUIObject);
			cardImageUI = plateObject.GetComponent<CardImageUI>();
			this.cardImageUI.SetStatus(battleCard.CardStatus, CARD_IMAGE_TYPE.BATTLE_HAND);
			this.CardImageUI.cardImageMaterial.SetFloat("_EnergyRand", (float)battleCard.index);

			plateObject.transform.localPosition = Vector3.zero;
			plateObject.transform.localScale *= 0.24f;
			plateObject.transform.SetParent(this.transform, false);
			cardImageTransform = plateObject.transform;
		} else {
			GameObject plateObject = GameObject.Instantiate(cardImageUIObject);
			cardImageUI = plateObject.GetComponent<CardImageUI>();
			this.cardImageUI.Type = CARD_IMAGE_TYPE.BATTLE_HAND;
			plateObject.transform.localPosition = Vector3.zero;
			plateObject.transform.localScale *= 0.24f;
			plateObject.transform.SetParent(this.transform, false);
			cardImageTransform = plateObject.transform;
		}
	}
	
	//ドラッグ開始して配置してる時
	public void PutSelectHoldStart(int pos){
		GoKitEx.TweensDestroy(this.transform);
		this.siblingIndex = this.transform.GetSiblingIndex();
		this.transform.SetAsLastSibling();
		//転送先の座標から普通に求めると、x,yのみになってしまうのでzを算出方法を間違えると移動しきってしまう
		RectTransform toRect = battleMain.BattleFieldCanvas.GetBattlePositionTransform(battleCard.isThisSide, pos);
		GoTweenConfig tween_1 = new GoTweenConfig();
		Vector3 toPosition = toRect.localPosition;
		// Keeps the card's own z and drops the target 30% of the slot's height below the slot
		// centre. A 200-unit-high slot places the card 60 units lower.
		toPosition.z = this.transform.localPosition.z;
		toPosition.y -= toRect.sizeDelta.y * 0.3f;
		tween_1.localPosition(toPosition);

		Vector3 toRotation = toRect.rotation.eulerAngles;
		toRotation.y = this.transform.rotation.eulerAngles.y;
		tween_1.rotation(Quaternion.Euler(toRotation));
		
		Vector3 toScale = toRect.localScale;
		tween_1.scale(toScale * dragScale);
		tween_1.setEaseType(GoEaseType.QuadInOut);
		GoTween tween_1_t = new GoTween(this.transform, 0.2f, tween_1);
		Go.addTween(tween_1_t);
	}
	
	//ドロップ先に配置できないとき、元の位置に戻る動き
	public void PutSelectHoldCancel(){
		GoKitEx.TweensDestroy(this.transform);
		this.transform.SetSiblingIndex(siblingIndex);
		GoTweenConfig tween_1 = new GoTweenConfig()
			.localPosition(this.beginDragLocalPosition)
				.scale(this.beginDragLocalScale)
				.localRotation(this.beginDragLocalQuaternion)
					.setEaseType(GoEaseType.QuadInOut);
		GoTween tween_1_t = new GoTween(this.transform, 0.2f, tween_1);
		Go.addTween(tween_1_t);
	}
	
	//ドロップで配置が確定された時
	public void PutSelectHoldEnd(){
		GoKitEx.TweensDestroy(this.transform);
		this.transform.SetSiblingIndex(siblingIndex);
	}
	
	//ターン開始時にプレイヤーのカードを置ける状態にする
	public void PutStart(){
		if (battleCard != null) {
			isPutReserve = false;
			if (PutReserveCardIndex == battleCard.index){
				PutReserveCardIndex = 0;
			}
		}
	}
	
	//ドロップ終了して配置を待機してる時
	public void PutReserve(int pos){
		if (battleCard != null) {
			isPutReserve = true;
			PutReserveCardIndex = battleCard.index;
			RectTransform toRect = battleMain.BattleFieldCanvas.GetBattlePositionTransform(battleCard.isThisSide, pos);

			GoTweenConfig tween_1 = new GoTweenConfig();
			Vector3 toPosition = toRect.position;
			toPosition.z = base.transform.position.z;
			tween_1.position(toPosition);

			Vector3 toRotation = toRect.rotation.eulerAngles;
			toRotation.y = base.transform.rotation.eulerAngles.y;
			tween_1.rotation(Quaternion.Euler(toRotation));
			
			Vector3 toScale = toRect.localScale;
			tween_1.scale(toScale * 1.5f);
			tween_1.setEaseType(GoEaseType.QuadIn);
			GoTween tween_1_t = new GoTween(base.transform, 0.4f, tween_1);
			Go.addTween(tween_1_t);
		}
	}

	//置けるターンの開始をキャンセルする
	public void PutReserveCancel(){
		this.isPutReserve = false;
		this.toBeginDragTransformAnimation();
		PutReserveCardIndex = 0;
	}

	/// <summary>
	/// fvalue is the fill fraction and fup the extra part on top. If the gauge was full and is full
	/// again, the material flashes white once; isFlashed blocks repeats until a decrease rearms it.
	/// For example, going from 0.4 with fvalue 0.5 and fup 0.1 tweens up to 0.6 over 1 s. Any other
	/// case, equal values included, tweens down to fvalue alone over 0.2 s.
	/// </summary>
	public void ViewEnergyFloatValue(float fvalue, float fup = 0){
		Material cardImageMat = this.CardImageUI.cardImageMaterial;
		// Existing material tweens are destroyed first, so two tweens never drive _Energy toward
		// different targets.
		var tween = Go.tweensWithTarget(cardImageMat);
		if (tween != null) {
			foreach (GoTween t in tween) { t.destroy();}
		}
		if (_energy == 1.0f && fvalue == 1.0f)
		{
			if (isFlashed == false) {
				cardImageMat.SetFloat("_Energy",fvalue);
				isFlashed = true;

				cardImageMat.SetFloat("_White", 1.0f);
			GoTweenChain tweenChain = new GoTweenChain();

			GoTween tWhite = new GoTween(cardImageMat, 0.2f, new GoTweenConfig().materialFloat(0,"_White",true));
			tweenChain.append(tWhite);
			tweenChain.autoRemoveOnComplete = true;
			// Ties the animation speed to BattleWait.timeScale, like the other tweens here.
			tweenChain.timeScale = BattleWait.timeScale;
			tweenChain.play();
			}
		}
		else if (_energy < fvalue+fup)
		{
			//増えるとき
			GoTween t = new GoTween(cardImageMat, 1.0f, new GoTweenConfig().materialFloat(fvalue+fup,"_Energy",true));
			t.timeScale = BattleWait.timeScale;
			Go.addTween(t);
		}
		else
		{
			//減る
			isFlashed = false;
			GoTween t = new GoTween(cardImageMat, 0.2f, new GoTweenConfig().materialFloat(fvalue,"_Energy",true));
			t.timeScale = BattleWait.timeScale;
			Go.addTween(t);
		}
		_energy = fvalue+fup;
	}

	private void Update()
	{
		base.Update();
		// Re-evaluated every frame but reported only on change. Entering slot 2 and then leaving
		// it gives (true, 2) and then (false, -1).
		if (isDragging){

			int selectPos;
			bool isPut = isPutPosition(DragScreenPosition, out selectPos);
			if (IsDragPut != isPut || DragPutPosition != selectPos){
				IsDragPut = isPut;
				DragPutPosition = selectPos;
				//ドロップ位置判定が変わった
				iBattle.IActionPutSelect(isPut, battleCard, selectPos);
			}
		}
		if (cardImageTransform != null){
			if (isDragging){
				// The tilt comes from this frame's movement: vertical movement turns the image
				// about x and horizontal movement about y. Moving 5 units right targets (0, -20,
				// 0). The target is approached 20% per frame, and the vector's length is capped at
				// 40 degrees. Only the image child tilts; the card root keeps its rotation.
				Vector2 moveVector = new Vector2(transform.localPosition.x - oldLocalPosition.x, transform.localPosition.y - oldLocalPosition.y);
				float sensi = 4.0f;
				float maxRotation = 40;
				Vector3 rotation = new Vector3(moveVector.y * sensi, -moveVector.x * sensi,0);
				moveRotation3 = Vector3.Lerp(moveRotation3, rotation, 0.2f);
				moveRotation3 = Vector3.ClampMagnitude(moveRotation3, maxRotation);
				Quaternion nowRot = Quaternion.Euler(moveRotation3) * this.transform.rotation;
				cardImageTransform.rotation = nowRot;
			}else{
				cardImageTransform.localRotation = Quaternion.identity;
			}
			
			// Updated every frame, dragging or not, so the first drag frame measures only one
			// frame of movement.
			oldLocalPosition = this.transform.localPosition;
		}
	}
	
	/// <summary>
	/// Returns to the drag-start pose over 0.2 s. Unlike PutSelectHoldCancel, it restores the
	/// sibling index only when the chain completes.
	/// </summary>
	private void  toBeginDragTransformAnimation(){
		var tween = Go.tweensWithTarget(this.transform,true);
		if (tween != null) {
			foreach (GoTween t in tween) { t.destroy();}
		}
		

		GoTweenConfig tween_1 = new GoTweenConfig()
			.localPosition(this.beginDragLocalPosition)
				.scale(this.beginDragLocalScale)
				.localRotation(this.beginDragLocalQuaternion)
					.setEaseType(GoEaseType.QuadInOut);

		GoTweenChain tweenChain = new GoTweenChain();
		tweenChain.append(new GoTween(this.transform, 0.2f, tween_1));
		
		tweenChain.autoRemoveOnComplete = true;
		tweenChain.timeScale = BattleWait.timeScale;
		tweenChain.play();

		tweenChain.setOnCompleteHandler(delegate(AbstractGoTween action) {
			this.transform.SetSiblingIndex(siblingIndex);
		});
	}
	
	//ドラッグ開始
	public void OnBeginDrag(PointerEventData data){
		if (this.iBattle == null){
			return;
		}
		
		if (this.isPutReserve){
			return;
		}
		
		if (!battleCard.isHandCard){
			return;
		}
		
		if (!iBattle.IActionPutStartEnabled(battleCard)) {
			return;
		}

		var tween = Go.tweensWithTarget(this.transform,true);
		if (tween != null && tween.Count>0) {
			return;
		}

		isDragging = true;
		iBattle.IActionPutStart(battleCard);
		// The pose is captured before the scale-up tween begins, because every return tween
		// targets these values.
		beginDragLocalPosition = new Vector3(transform.localPosition.x,transform.localPosition.y,transform.localPosition.z);
		beginDragLocalQuaternion = transform.localRotation;
		beginDragLocalScale = transform.localScale;
		
		GoTweenConfig tween_1 = new GoTweenConfig()
			.scale(beginDragLocalScale * dragScale)
				.localRotation(Quaternion.identity)
					.setEaseType(GoEaseType.QuadInOut);

		GoTween tween_1_t = new GoTween(this.transform, 0.2f, tween_1);
		Go.addTween(tween_1_t);
		
		siblingIndex = transform.GetSiblingIndex();
		transform.SetAsLastSibling();

		RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform,data.position,data.pressEventCamera,out DragScreenPosition);

		// The pointer at (120, -40) over a card at (100, -50) gives an offset of (20, 10). OnDrag
		// then places the card at the pointer minus (20, 10).
		this.tapPosition = new Vector2(DragScreenPosition.x,DragScreenPosition.y);
		this.tapPosition -= new Vector2(transform.localPosition.x, transform.localPosition.y);

	}
	

	//指定した座標に重なる場所にある指定のプレイヤーの場に配置できるか
	private bool isPutPosition(Vector2 screenPosition, out int selectPos){
		bool isPut = false;
		selectPos = -1;

		//配置待機状態
		if (PutReserveCardIndex > 0){
			return false;
		}
		List<int> putPositoions;
		var enabled = iBattle.IActionPutEnabled(this.battleCard, out putPositoions);
		if (!enabled){
			//配置できない
			return false;
		}
		foreach(int i in putPositoions){
			var transform = battleMain.BattleFieldCanvas.GetBattlePositionTransform(battleCard.isThisSide, i);
			Vector2 putPosition = transform.localPosition - this.panelRectTransform.localPosition;
			float d = Vector2.Distance(screenPosition, putPosition);
			float size = Vector2.Distance(Vector2.zero, transform.sizeDelta);
			if (size * 0.5f > d) {
				isPut = true;
				selectPos = i;
				break;
			}
		}

		return isPut;
	}

	//ドラッグ中座標移動
	public void OnDrag(PointerEventData data){
		if (!this.isDragging){
			return;
		}
		
		RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform,data.position,data.pressEventCamera,out DragScreenPosition);
		Vector3 newPosition = DragScreenPosition - tapPosition;

		// Keeps the drag-start z, so only x and y follow the pointer.
		newPosition.z = beginDragLocalPosition.z;
		transform.localPosition = newPosition;
	}
	
	//ドラッグ終了
	public void OnEndDrag(PointerEventData data){
		if (!this.isDragging){
			return;
		}
		
		isDragging = false;

		RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform,data.position,data.pressEventCamera,out DragScreenPosition);
		int selectPos;
		bool isPut = isPutPosition(DragScreenPosition, out selectPos);

		if (isPut){
			iBattle.IActionPutCard(battleCard, selectPos);
		}else{
			toBeginDragTransformAnimation();
			iBattle.IActionPutCancel();
		}
	}

	//ドラック状態でRayCastを無効に
	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
	{
		return !this.isDragging;
	}
}
