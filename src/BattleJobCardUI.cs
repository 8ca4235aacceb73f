/*
 * Shows one battle participant as a portrait card with HP, SP-attack availability, idle and damage
 * animations, and turns pointer input into taps and a long press. Initialize supplies the
 * BattleMain used by the input handlers, and SetBattlePlayer binds the player that every other
 * method reads. After that, ViewRefresh compares the shown HP with the card's HP to pop the
 * number, and through CheckHp starts or stops a blink below 10 HP and greys the portrait at 0.
 * Every tween is created with BattleWait.timeScale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using BattleCard = BattleMain.BattleCard;

public class BattleJobCardUI : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {

	[SerializeField, Header("操作可能表示 Image")]
	private Image activeImage;
	[SerializeField]
	private Image jobImage;

	[SerializeField]
	private BattleSPUI battleSPUI;
	[SerializeField]
	private NumberUI hpNumber;
	private Image hpImage;

	public bool ViewActive {
		get { return activeImage.enabled; }
		set { activeImage.enabled = value; }
	}

	private bool isPointerDown;
	private bool isHold;
	private float holdTime;

	private BattleMain battleMain;
	private BattlePlayerEffect battlePlayerEffect;
	private BattleMain.BattlePlayer player;

	private	Vector3	jobLocalPosition;
	private GoTween playerTween;

	/// <summary>
	/// Stores the BattleMain that Update and OnPointerClick call into, and hands the hand-cards
	/// canvas rect to the SP display.
	/// </summary>
	public void Initialize(BattleMain script, RectTransform trans) {
		this . battleMain = script;
		this . battleSPUI . Initialize(script, script.BattleHandCardsCanvas.MainUIRect);
	}

	// 初期化
	public void SetBattlePlayer(BattleMain.BattlePlayer player, BattlePlayerEffect playerEffect = null) {

		// 参照するバトルプレイヤーを設定
		this . player = player;

		// ジョブイメージを差し替える
		if (player.enemyData == null) {
			this . jobImage . sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.
				GetDataFromAssetBundle<Sprite>("job", player.jobCard.imageName);
		} else {
			this . jobImage . sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.
				GetDataFromAssetBundle<Sprite>("enemy", player.jobCard.imageName);
		}

		// ジョブSP攻撃の初期化
		this . battleSPUI . SetSPAttack(player);

		// HP表示変更
		this . hpNumber . Number = this . player.jobCard.HP;
		// Cached before the CheckHp call below, which tweens this image's color.
		hpImage = hpNumber.gameObject.GetComponent<Image>();

		battlePlayerEffect = playerEffect;

		// 通常立ち位置を保存しておく
		jobLocalPosition = jobImage.gameObject.GetComponent<RectTransform>().localPosition;

		// hpNumber already equals the card's HP here, so only the isInit clause can start the
		// low-HP blink, which it does when the starting HP is under 10.
		CheckHp( true );

		// 立ち絵アニメーション
		SetPlayerAnimation();
	}

	/// <summary>
	/// Builds the long press by hand: holdTime grows while pressed, and isHold latches so the debug
	/// card opens once per press after 0.2 s.
	/// </summary>
	void Update() {
		// 押している間
		if (isPointerDown) {
			// 押している時間を計測
			holdTime += Time.deltaTime;

			// 指定された時間を超えた場合
			if (holdTime >= 0.2f && !isHold) {
				// 長押し
				isHold = true;
				// デバッグ表示を開く
				battleMain.OpenDebugCard(player.jobCard);
			}
		}
	}

	//// クリック操作
	public void OnPointerClick(PointerEventData data) {
		// シングルクリック
		if (data.clickCount == 1) {
			// プレイヤー入力
			battleMain.IActionPlayerTap( player );
		}
	}
	//// マウス左ボタンが押された
	public void OnPointerDown(PointerEventData eventData) {
		// Each press starts a fresh measurement; OnPointerClick does not consult isHold.
		isPointerDown = true;
		isHold = false;
		holdTime = 0;
	}
	//// マウスボタンが離された
	public void OnPointerUp(PointerEventData eventData) {
		isPointerDown = false;
	}

	// 数値の変更アニメーション
	const float viewNumberTime = 0.2f;
	/// <summary>
	/// Running tweens on the transform are finished first so the scale read below is not a
	/// mid-animation value that would compound the enlargement.
	/// </summary>
	void ViewNumberAnimation(Transform trans) {

		// 拡縮を止める
		var list = Go.tweensWithTarget(trans, true);
		if ( null != list ) {
			foreach (var go in list) {
				go.complete();
			};
		}

		// 数値を拡大する
		var toScale = trans.localScale * 1.2f;
		var goScale = new GoTween(trans, viewNumberTime, new GoTweenConfig().scale(toScale));

		// 数値を縮小する
		var fromScale = trans.localScale;
		var backScale = new GoTween(trans, viewNumberTime, new GoTweenConfig().scale(fromScale));

		// 拡縮を合成してアニメーション
		var chain = new GoTweenChain();
		// Timeline: 0.2 s up to 1.2×, hold 0.6 s, 0.2 s back, 1.0 s in all.
		chain.append(goScale).appendDelay(0.6f).append(backScale);
		chain.autoRemoveOnComplete = true;
		chain.timeScale = BattleWait.timeScale;
		chain.play();
	}

	/// <summary>
	/// Returns true only when spAttack1 exists, sp covers its cost and the recast time is 0. With
	/// cost 3 and sp 2 the SP display is hidden and false is returned. Without an SP attack the
	/// display is left untouched.
	/// </summary>
	public bool RefreshSPActive() {

		// SP更新
		bool isEnable = false;
		var card = player.jobCard;
		// SP攻撃が存在しない場合抜ける
		if (card.spAttack1 == null) {
			return false;
		}
		// SPが足りない or SP攻撃再使用可能までの時間が残っている場合
		if (card.spAttack1.spCost > card.sp || card.spRecastTime > 0) {
			// SP表示非表示
			battleSPUI.ViewActive = false;
		}
		// SPが足りていて、SP攻撃再使用可能までの時間がない場合
		else {
			// 表示更新
			battleSPUI.ViewActive = true;
			// フラグ
			isEnable = true;
		}
		return isEnable;
	}

	// SP攻撃のクールダウンを更新する
	public void SetSPCoolDown() {
		// SP攻撃の残りクールダウンを更新
		battleSPUI.SetCoolDown();
	}

	/// <summary>
	/// CheckHp must run before hpNumber is updated, because it reads the old shown value as the
	/// previous HP.
	/// </summary>
	public void ViewRefresh() {
		
		// 既に見えているSPを見えなくする
		battleSPUI.ViewSP(false);

		// HP表示更新
		if (hpNumber.Number != player.jobCard.HP) {
			// Hpが10未満になった時に点滅させる
			CheckHp();

			// 表示を更新する
			hpNumber.Number = this.player.jobCard.HP;

			// 数字を大きくするアニメーションを行う
			ViewNumberAnimation(hpNumber.gameObject.transform);
		}
	}

	/// <summary>
	/// Acts only on threshold crossings. 12→7 starts the blink; 7→3 adds nothing; 7→0 or 12→0 take
	/// the second branch, which stops the blink and plays the death tint.
	/// </summary>
	private void CheckHp(bool isInit = false) {
		var nowHp = this.player.jobCard.HP;
		var befHp = hpNumber.Number;

		// 10未満になった場合
		if ( (0 < nowHp && nowHp < 10 && 10 <= befHp) || (isInit && nowHp < 10) ) {
			// Fades the HP image to half alpha and back, looping indefinitely (-1 iterations).
			var config = new GoTweenConfig()
				.colorProp("color", new Color(1, 1, 1, 0.5f))
				.setIterations( -1, GoLoopType.PingPong )
				;

			var tween = new GoTween(hpImage, 0.5f, config);
			tween.timeScale = BattleWait.timeScale;
			Go.addTween(tween);

			if (battlePlayerEffect != null) {
				battlePlayerEffect.View(true);
			}
		}
		// 10以上になった場合
		else if ( (befHp < 10 && 10 <= nowHp) || (nowHp <= 0 && 0 < befHp) ) {

			var list = Go.tweensWithTarget(hpImage, true);
			if (list != null) {
				foreach (var go in list) {
					go.destroy();
				}
			}
			// Destroying the blink can leave it half-faded, so the color is reset explicitly.
			hpImage.color = Color.white;

			if (battlePlayerEffect != null) {
				battlePlayerEffect.View(false);
			}

			// 死亡した場合
			if (nowHp <= 0) {
				SetPlayerDeadAnimation();
			}
		}
	}

	/// <summary>
	/// Idle breathing: the scale is reset to 1 and then pulses to 1.01 over 2 s forever. The tween
	/// is kept so the death animation can stop it.
	/// </summary>
	void SetPlayerAnimation() {
		RectTransform trans = jobImage.transform as RectTransform;

		trans.localScale = Vector3.one;
		// 拡大率指定
		var Rate = 1.01f;
		// 拡大するアニメーション
		playerTween = new GoTween(trans, 2f, new GoTweenConfig().scale(Rate).setEaseType(GoEaseType.QuadInOut).setIterations( -1, GoLoopType.PingPong ) );
		playerTween.timeScale = BattleWait.timeScale;
		Go.addTween(playerTween);
	}

	void SetPlayerDeadAnimation() {
		// Assumes SetPlayerAnimation already created playerTween during SetBattlePlayer.
		playerTween.destroy();

		// ジョブイメージをグレーにする
		var tween = new GoTween(jobImage, 2f, new GoTweenConfig().colorProp("color", new Color(.5f, .5f, .5f)) );
		tween.timeScale = BattleWait.timeScale;
		Go.addTween(tween);
	}

	/// <summary>
	/// Only negative values animate. The shake is a fraction of the portrait height: 4% at -9 or
	/// lower, 3% from -5 to -8, and 2% otherwise. For example, a height of 500 and damage -6 give
	/// 15 units. This side's player moves down instead of up.
	/// </summary>
	public void ViewDamage(int damage, float delay) {

		if (damage >= 0) return;

		RectTransform trans = jobImage.transform as RectTransform;

		// ダメージ量
		float valu;
		if (damage <= -9) {
			valu = trans.sizeDelta.y * 0.04f;
		} else
		if (damage <= -5) {
			valu = trans.sizeDelta.y * 0.03f;
		} else {
			valu = trans.sizeDelta.y * 0.02f;
		}

		if (player.isThisSide) {
			valu = -valu;
		}

		var base_pos = jobLocalPosition;
		// Y座標をダメージ量をオフセットにして変更
		var dmg_pos = new Vector3(jobLocalPosition.x, jobLocalPosition.y + valu, jobLocalPosition.z);

		// ダメージを与えるアニメーション
		var dmg_Anim = new GoTween(trans, 0.05f, new GoTweenConfig().localPosition(dmg_pos));
		// 元の場所へ戻るアニメーション
		var base_Anim = new GoTween(trans, 0.1f, new GoTweenConfig().localPosition(base_pos));

		var chain = new GoTweenChain();
		chain.appendDelay(delay).append(dmg_Anim).append(base_Anim);
		chain.autoRemoveOnComplete = true;
		chain.timeScale = BattleWait.timeScale;
		chain.play();
	}
}
