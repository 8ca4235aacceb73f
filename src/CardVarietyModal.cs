/*
 * Shows a confirmation modal for either levelling up an owned card or crafting a new one, driven
 * by the CardStatus passed to Init. Init computes card, gold and ether shortage flags, then a
 * fixed sequence of Setting methods fills the texts, gauge, card images and up to three buttons
 * from them. Every button click goes through ButtonEventAcceptance, which dispatches by ButtonType
 * and uses flagBtnEventRun to drop further clicks while an action is running. Level-up and craft
 * send a network request, rebuild the shared user card list from the reply, then play an effect
 * that Update or the skip button advances to reveal the resulting card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardVarietyModal : MonoBehaviour
{
	// ボタンの種類
	public enum ButtonType
	{
		/// <summary>
		/// Only Close, Reopen, Levelup, Craft and EffectSkip have handlers in
		/// ButtonEventAcceptance; Left, Center and Right only choose which of btn1, btn2 and btn3
		/// ButtonActiveSetting shows or hides.
		/// </summary>
		None = -1,		//!< なし
		Left,           //!< 左
		Center,         //!< 中央
		Right,          //!< 右
		Close,          //!< 閉じる
		Reopen,         //!< 再表示
		Levelup,        //!< レベルアップ
		Craft,          //!< クラフト
		EffectSkip      //!< 演出
	}

	// 定数
	const int reinforceBaseCost = 2000; //!< レベルアップコスト計算基準値	
	/// <summary>
	/// At this level the gauge uses the max-level sprite, shows "‐‐" instead of a required count,
	/// and the right button is hidden.
	/// </summary>
	const int cardLevelMax = 3;			//!< カード最大Lv

	[SerializeField]
	private GameObject cardImageUi = null;			//!< カード画像UI
	[SerializeField]
	private Button btnClose = null;					//!< 閉じるボタン

	[SerializeField]
	private Text txtPopupTitle = null;				//!< ポップアップタイトル
	[SerializeField]
	private GameObject cardObjectParent = null;		//!< カードオブジェクトの親

	private GameObject effectCardObject;			//!< エフェクト演出のカードオブジェクト

	[SerializeField]
	private Image imgGrayout = null;				//!< 合成先生成カードの場合はグレーアウト表示する

	// 強化系統
	[SerializeField]
	private Text txtBeforeLevel = null;				//!< 強化前レベル
	[SerializeField]
	private Text txtLevelArrow = null;				//!< レベルの矢印
	[SerializeField]
	private Text txtAfterLevel = null;				//!< 強化後レベル

	[SerializeField]
	private Text txtBeforeAtk = null;				//!< 強化前攻撃力
	[SerializeField]
	private Text txtAtkArrow = null;				//!< 攻撃力の矢印
	[SerializeField]
	private Text txtAfterAtk = null;				//!< 強化後攻撃力

	[SerializeField]
	private Text txtBeforeDef = null;				//!< 強化前防御力
	[SerializeField]
	private Text txtDefArrow = null;				//!< 防御力の矢印
	[SerializeField]
	private Text txtAfterDef = null;				//!< 強化後防御力

	[SerializeField]
	private Image imgGauge = null;					//!< 生成枚数ゲージ画像
	[SerializeField]
	private Text txtGauge = null;					//!< 生成枚数ゲージ

	[SerializeField]
	private Text txtResourceTitle = null;			//!< リソースタイトル
	[SerializeField]
	private Text txtResourceValue = null;			//!< リソース値

	[SerializeField]
	private Text txtAnnounce = null;				//!< 概要

	// ボタン
	[SerializeField]
	private Button btn1 = null;						//!< ボタン１
	[SerializeField]
	private Button btn2 = null;						//!< ボタン２
	[SerializeField]
	private Button btn3 = null;						//!< ボタン３

	// ボタン
	[SerializeField]
	private Text txt1 = null;						//!< ボタン１
	[SerializeField]
	private Text txt2 = null;						//!< ボタン２
	[SerializeField]
	private Text txt3 = null;						//!< ボタン３

	[SerializeField]
	private List<Sprite> gaugeSpriteList = new List<Sprite>(); //!< ゲージ画像リスト

	// flags
	private bool flagBtnEventRun = false;			//!< ボタンイベント走行中フラグ
	/// <summary>
	/// true selects the level-up layout with gold costs, false the craft layout with ether costs.
	/// </summary>
	private bool flagReinforceOrCraft = false;		//!< 強化or作成フラグ
	/// <summary>
	/// All three shortage flags are computed on every Init regardless of mode; SettingGuide and
	/// SettingAnnounce read only the ones that match flagReinforceOrCraft.
	/// </summary>
	private bool flagAlertCardShortage = false;		//!< 不足アラートフラグ
	private bool flagAlertGoldShortage = false;		//!< 不足アラートフラグ
	private bool flagAlertEtherShortage = false;	//!< 不足アラートフラグ

	// ユーザデータ
	private CardStatus cardStatus = new CardStatus();

	/// <summary>
	/// Rows are indexed by rarity minus one and columns by level minus one, so rarity must be 1 to
	/// 4 and level 1 to 3; rarity 2 at level 1 needs 4 cards, and every rarity needs 1 at level 3.
	/// </summary>
	readonly List<List<int>> reinforceRequiredCountList = new List<List<int>> {
		new List<int> {20,30,1},				//!< Rare
		new List<int> {4,5,1},					//!< SuperRare
		new List<int> {3,4,1},					//!< SuperSuperRare
		new List<int> {2,3,1}					//!< LegendRare
	};
	/// <summary>
	/// Ether cost per rarity, indexed by rarity minus one; a rarity 3 card costs 800.
	/// </summary>
	readonly List<int> craftCostList = new List<int> {
		1,
		200,
		800,
		4000,
	};
	/// <summary>
	/// Gold multiplier per rarity, indexed by rarity minus one and applied in GetReinforcePrice.
	/// </summary>
	readonly List<int> rarityRateList = new List<int> {
		1 ,
		2 ,
		4 ,
		16 
	};

	private Action closeEvent = null;	//!< 閉じるイベント

	[SerializeField]
	private Canvas highUiCanvas = null;								//!< 最前面Canvas
	[SerializeField]
	private EffectController effectController = null;				//!< エフェクトコントローラ
	[SerializeField]
	private GameObject effectCardObjectParent = null;				//!< エフェクトカードオブジェクトの親
	[SerializeField]
	private Button btnEffectSkip = null;							//!< エフェクトスキップボタン

	private GameObject effectObject;								//!< エフェクトオブジェクト
	private string effectName = string.Empty;						//!< エフェクト名
	/// <summary>
	/// Set once the result card has been revealed, so Update stops polling the effect's animation
	/// number.
	/// </summary>
	private bool effectCardObjectView = false;						//!< エフェクトカードオブジェクトのビューフラグ

	// UserCardDataの更新
	void UpdateUserCardData(List<UserCardData> someLstUserCardData)
	{
		// The singleton list is emptied and refilled from the server reply, so its entries are all
		// new CardStatus objects built from the response.
		SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Clear();
		foreach (var _ in someLstUserCardData) 
		{
			SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Add(new CardStatus(_.card_id, _.card_lv, _.index, _.premium, _.num, _.favorite));
		}
		// Deck-use marks are recomputed against the user's deck data because every entry was just
		// constructed from the response.
		CardStatus.SetIsDeckUse(SingletonMonoBehaviour<UserData>.Instance.Usercarddata,SingletonMonoBehaviour<UserData>.Instance.Userdeckdata);
	}

	/// <summary>
	/// レベルアップ価格取得
	/// </summary>
	int GetReinforcePrice()
	{
		// Cost scales with the next level and the rarity multiplier: rarity 2 at level 1 gives
		// 2000 × 2 × 2 = 8000 gold.
		return reinforceBaseCost * (this.cardStatus.lv + 1) * rarityRateList[cardStatus.rare - 1];
	}

	/// <summary>
	/// クラフト価格取得
	/// </summary>
	int GetCraftPrice()
	{
		return craftCostList[cardStatus.rare - 1];
	}


	/// <summary>
	/// 強化所要枚数取得
	/// </summary>
	int GetReinforceRequiredCount()
	{
		// The table is read at the current level, so the count is the one needed to go from this
		// level to the next.
		return reinforceRequiredCountList[cardStatus.rare - 1][this.cardStatus.lv - 1];
	}


	/// <summary>
	/// ポップアップ機能取得
	/// </summary>
	bool GetReinforceOrCraft()
	{
		//falseはクラフト。すなわち上記はnumが0の場合のみクラフト機能。num0以外はレベルアップ。
		return cardStatus.num != 0 ? true : false;
	}

	/// <summary>
	/// CardVarietyModalコンポーネントの初期化 
	/// </summary>
	public void Init(CardStatus someCardStatus, bool someReinforceOrCraft, Action someCloseEvent = null)
	{
		// Cards in Data
		cardStatus = someCardStatus;
		// The mode comes from the caller rather than from num, so a card that has copies can still
		// be shown in craft mode, as ButtonEventReopen does.
		flagReinforceOrCraft = someReinforceOrCraft;
		// The serialized controller reference is replaced by the shared instance on each Init.
		effectController = EffectController.Instance;

		// Argument Set
		if (someCloseEvent != null)
		{
			// A null argument keeps the previous callback, which is how the re-Init from
			// ButtonEventReopen still closes through the original event.
			closeEvent = someCloseEvent;
		}

		// Alert On/Off
		flagAlertCardShortage = cardStatus.num >= GetReinforceRequiredCount() ? false : true;
		// Gold is compared with the level-up price and ether with the craft price; a balance equal
		// to the cost counts as enough.
		flagAlertGoldShortage = SingletonMonoBehaviour<UserData>.Instance.Nodehead.gold >= GetReinforcePrice() ? false : true;
		flagAlertEtherShortage = SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point >= GetCraftPrice() ? false : true;

		// Setting
		SettingParameter();
		// These calls must follow the flag computation above, which SettingGuide and
		// SettingAnnounce read; SettingGauge runs after SettingParameter and overwrites the gauge
		// text it wrote.
		SettingGauge();
		SettingGuide();
		SettingAnnounce();
		SettingCard();
		// Clearing listeners before SettingButton keeps a re-Init from stacking a second handler
		// on each button.
		SettingButtonEventClear();
		SettingButton();
	}

	/// <summary>
	/// パラメータのセッティング
	/// </summary>
	void SettingParameter()
	{
		// A preview status one level higher is built so its level, atk and def can be compared
		// with the current ones.
		CardStatus _ = new CardStatus( // 強化後ステータス現状は現在のユーザーデータの依存が見受けられるので、アレルギー反応で直接指定
			cardId: cardStatus.cardId,
			lv: cardStatus.lv + 1,
			index: 0,
			premium: cardStatus.premium,
			num: 0,
			favorite: 0);

		// 暗幕
		imgGrayout.gameObject.SetActive(cardStatus.num != 0 ? false : !flagReinforceOrCraft);

		// 強化
		txtPopupTitle.SetText(flagReinforceOrCraft ? "レベルアップ確認" : "カード生成確認");
		txtBeforeLevel.SetText(cardStatus.lv);
		txtBeforeAtk.SetText(cardStatus.atk);
		txtBeforeDef.SetText(cardStatus.def);
		if (flagReinforceOrCraft)
		{
			// Arrows and after-values appear only where the preview value is higher; an unchanged
			// stat leaves both fields empty.
			txtLevelArrow.SetText(_.lv > cardStatus.lv ? string.Format("<color=#0ed49d>{0}</color>", ">") : string.Empty);
			txtAtkArrow.SetText(_.atk > cardStatus.atk ? string.Format("<color=#0ed49d>{0}</color>", ">") : string.Empty);
			txtDefArrow.SetText(_.def > cardStatus.def ? string.Format("<color=#0ed49d>{0}</color>", ">") : string.Empty);
			txtAfterLevel.SetText(_.lv > cardStatus.lv ? string.Format("<color=#0ed49d>{0}</color>", _.lv) : string.Empty);
			txtAfterAtk.SetText(_.atk > cardStatus.atk ? string.Format("<color=#0ed49d>{0}</color>", _.atk) : string.Empty);
			txtAfterDef.SetText(_.def > cardStatus.def ? string.Format("<color=#0ed49d>{0}</color>", _.def) : string.Empty);
		}
		else
		{
			// Craft mode has no after-state, so every comparison field is blanked.
			txtLevelArrow.SetText(string.Empty);
			txtAtkArrow.SetText(string.Empty);
			txtDefArrow.SetText(string.Empty);
			txtAfterLevel.SetText(string.Empty);
			txtAfterAtk.SetText(string.Empty);
			txtAfterDef.SetText(string.Empty);
		}
		// SettingGauge runs next and replaces this text, also covering the max-level case.
		txtGauge.SetText("{0} / {1}", cardStatus.num, GetReinforceRequiredCount());
	}

	/// <summary>
	/// ゲージのセッティング
	/// </summary>
	void SettingGauge()
	{
		// 現在の生成に必要な枚数
		int _required = GetReinforceRequiredCount();

		// ゲージ画像
		if (this.cardStatus.lv >= cardLevelMax)
		{
			// Sprite index 2 is for max level, 1 for enough cards and 0 for too few, so the list
			// needs at least three entries.
			this.imgGauge.sprite = gaugeSpriteList[2];
		}
		else if (this.cardStatus.num >= _required)
		{
			this.imgGauge.sprite = gaugeSpriteList[1];
		}
		else if (this.cardStatus.num < _required)
		{
			this.imgGauge.sprite = gaugeSpriteList[0];
		}

		// ゲージ量
		float _rate = (float)this.cardStatus.num / (float)_required;
		if(_rate >= 1.0f)
		{
			_rate = 1.0f;
		}
		this.imgGauge.fillAmount = _rate;

		if (this.cardStatus.lv >= cardLevelMax)
		{
			// At max level the required count is replaced by dashes.
			txtGauge.SetText("{0} / ‐‐", this.cardStatus.num);
		}
		else
		{
			txtGauge.SetText("{0} / {1}", this.cardStatus.num, _required);
		}
	}

	/// <summary>
	/// ガイドのセッティング
	/// </summary>
	void SettingGuide()
	{
		// 必要リソース計算
		int _cost = flagReinforceOrCraft ? GetReinforcePrice() : GetCraftPrice();
		// リソース不足状態のアラート取得
		bool _resourceAlert = flagReinforceOrCraft ? flagAlertGoldShortage ? true : false 
													: flagAlertEtherShortage ? true : false;

		// リソースタイトル
		txtResourceTitle.SetText(flagReinforceOrCraft ? string.Format("<color=#d1b42f>{0}</color>", "消費ゴールド") : string.Format("<color=#41c7f8>{0}</color>", "消費エーテル"));
		// リソース値
		string _txt = string.Format(_resourceAlert ? _cost.ToString().Red() : _cost.ToString());
		txtResourceValue.SetText(_txt);
	}

	/// <summary>
	/// 概要のセッティング
	/// </summary>
	void SettingAnnounce()
	{
		// 概要
		string _announce = string.Empty;
		// Level-up mode can list both a card and a gold shortage; craft mode only checks ether.
		if (flagReinforceOrCraft)
		{
			if (flagAlertCardShortage)
			{
				_announce += "カードが不足しています\n";
			}
			if (flagAlertGoldShortage)
			{
				_announce += "ゴールドが不足しています\n";
			}
		}
		else
		{
			if (flagAlertEtherShortage)
			{
				_announce += "エーテルが不足しています\n";
			}
		}
		// With no shortage message, a confirmation question is shown instead.
		if (_announce == string.Empty)
		{
			_announce += flagReinforceOrCraft ? "レベルアップを実行します\nよろしいですか？"
												: "エーテルを消費してカードを生成します\nよろしいですか？\n";
		}
		// Each message ends in a newline so several can be stacked; the joined string goes through
		// RemoveAtLast with that newline before display.
		txtAnnounce.SetText(_announce.RemoveAtLast("\n"));
	}

	/// <summary>
	/// カードのセッティング
	/// </summary>
	void SettingCard()
	{
		// カード生成
		if (this.cardObjectParent.transform.childCount == 0)
		{
			// Card objects are created only while their parents are empty, so a re-Init from
			// Reopen reuses the existing ones.
			GameObject _result = Instantiate(this.cardImageUi) as GameObject;
			_result.transform.SetParent(this.cardObjectParent.transform, false);
			_result.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			_result.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			_result.GetComponent<CardImageUI>().SetStatus(this.cardStatus, CARD_IMAGE_TYPE.DEFAULT);
			_result.SetActive(true);
		}

		if (effectCardObjectParent.transform.childCount == 0)
		{
			// The effect card is created once and kept hidden under its parent until the effect
			// reveals it.
			effectCardObject = Instantiate(cardImageUi) as GameObject;
			effectCardObject.transform.SetParent(effectCardObjectParent.transform, false);
			effectCardObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			effectCardObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			effectCardObject.SetActive(true);

			effectCardObjectParent.SetActive(false);

			// The top canvas is stretched over its parent's full area with anchors 0 to 1, a zero
			// offset and a zero size delta.
			highUiCanvas.GetComponent<RectTransform>().anchorMin = new Vector2(0.0f, 0.0f);
			highUiCanvas.GetComponent<RectTransform>().anchorMax = new Vector2(1.0f, 1.0f);
			highUiCanvas.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
			highUiCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
			highUiCanvas.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
		}

		// エフェクト演出カードステータス設定
		if(flagReinforceOrCraft)
		{
			// In level-up mode the effect card shows the next level; in craft mode it shows the
			// card as it is.
			CardStatus _ = new CardStatus( // 強化後ステータス現状は現在のユーザーデータの依存が見受けられるので、アレルギー反応で直接指定
			cardId: cardStatus.cardId,
			lv: cardStatus.lv + 1,
			index: 0,
			premium: cardStatus.premium,
			num: 0,
			favorite: 0);
			effectCardObject.GetComponent<CardImageUI>().SetStatus(_ , CARD_IMAGE_TYPE.DEFAULT);
		}
		else
		{
			effectCardObject.GetComponent<CardImageUI>().SetStatus(cardStatus , CARD_IMAGE_TYPE.DEFAULT);
		}
	}

	/// <summary>
	/// ボタンのイベントクリア
	/// </summary>
	void SettingButtonEventClear()
	{
		btnClose.onClick.RemoveAllListeners();
		btn1.onClick.RemoveAllListeners();
		btn2.onClick.RemoveAllListeners();
		btn3.onClick.RemoveAllListeners();
		btnEffectSkip.onClick.RemoveAllListeners();
	}
	 
	/// <summary>
	/// ボタンのセッティング
	/// </summary>
	void SettingButton()
	{
		// Close and skip are bound in every mode; the three bottom buttons get listeners only in
		// the branches below.
		btnClose.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Close));
		btnEffectSkip.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.EffectSkip));

		//必要枚数に満たない場合 or ゴールド不足している場合 OFF
		bool _isFlagAlertCardShortage = cardStatus.num >= GetReinforceRequiredCount() ? false : true;
		// The shortage checks are recomputed here with the same comparisons instead of reading the
		// stored flags.
		bool _isFlagAlertGoldShortage = SingletonMonoBehaviour<UserData>.Instance.Nodehead.gold >= GetReinforcePrice() ? false : true;

		//必要枚数を満たしていない&&リソースが足りていない かつ クラフト可能なカードの場合
		bool _isFlagAlertEtherShortage = SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point >= GetCraftPrice() ? false : true;

		// Level-up mode: enough cards and gold gives Cancel/OK with OK levelling up; enough cards
		// but too little gold gives a single OK that closes; too few cards falls through to a
		// craft-style layout.
		if (flagReinforceOrCraft)
		{
			//強化ポップアップの場合
			if (!_isFlagAlertCardShortage && !_isFlagAlertGoldShortage)
			{
				//選択状態設定（キャンセル | OK）
				ButtonActiveSetting(true, false, true);
				//ボタンタイトル設定（キャンセル | OK）
				ButtonTitleSetting(1, "キャンセル", false);
				ButtonTitleSetting(3, "OK", false);
				//ボタンイベント設定
				btn1.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Close));
				btn3.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Levelup));
			}
			else if (!_isFlagAlertCardShortage && _isFlagAlertGoldShortage)
			{
				//選択状態設定（OK）
				ButtonActiveSetting(false, true, false);
				//ボタンタイトル設定（OK）
				ButtonTitleSetting(2, "OK", false);
				//ボタンイベント設定
				btn2.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Close));
			}
			else
			{
				// クラフトボタンを出すカードの構造扱い
				if (_isFlagAlertEtherShortage)
				{
					//選択状態設定（OK）
					ButtonActiveSetting(false, true, false);
					//ボタンタイトル設定（OK）
					ButtonTitleSetting(2, "OK", false);
					//ボタンイベント設定
					btn2.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Close));
				}
				else
				{
					//選択状態設定（キャンセル | OK）
					ButtonActiveSetting(true, false, true);
					//ボタンタイトル設定（キャンセル | OK）
					ButtonTitleSetting(1, "キャンセル", false);
					ButtonTitleSetting(3, "OK", false);
					//ボタンイベント設定
					btn1.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Close));
					// OK re-runs Init in craft mode, switching this modal to the craft
					// confirmation with its ether cost.
					btn3.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Reopen));
				}

				//クラフト可能かつまだクラフトを行っていない 強化ボタンを表示しないカードの構造扱い
				if (cardStatus.craft == 0 || cardStatus.lv == cardLevelMax)
				{
					// When craft is 0 or the card is at max level the right button is hidden,
					// leaving only Cancel in the two-button layout; in the single-OK layout it is
					// already hidden.
					ButtonActiveSetting(ButtonType.Right, false);
				}
			}
		}
		else
		{
			//クラフトポップアップの場合
			if (!_isFlagAlertEtherShortage)
			{
				//選択状態設定（キャンセル | OK）
				ButtonActiveSetting(true, false, true);
				//ボタンタイトル設定（キャンセル | OK）
				ButtonTitleSetting(1, "キャンセル", false);
				ButtonTitleSetting(3, "OK", false);
				//ボタンイベント設定
				btn1.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Close));
				btn3.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Craft));

				//クラフト可能かつすでにクラフトを行っているカードの演出の構造扱い
				if (cardStatus.craft == 0 || cardStatus.lv == cardLevelMax)
				{
					// Same rule as in the level-up branch: craft 0 or max level leaves only
					// Cancel.
					ButtonActiveSetting(ButtonType.Right, false);
				}
			}
			else
			{
				//選択状態設定（OK）
				ButtonActiveSetting(false, true, false);
				//ボタンタイトル設定（OK）
				ButtonTitleSetting(2, "OK", false);
				//ボタンイベント設定
				btn2.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Close));
			}
		}
	}

	/// <summary>
	/// Sets all three positions at once; the single-button overload ignores any ButtonType other
	/// than Left, Center and Right.
	/// </summary>
	void ButtonActiveSetting(bool someLeftActiveFlag, bool someCenterActiveFlag, bool someRightActiveFlag)
	{
		ButtonActiveSetting(ButtonType.Left, someLeftActiveFlag);
		ButtonActiveSetting(ButtonType.Center, someCenterActiveFlag);
		ButtonActiveSetting(ButtonType.Right, someRightActiveFlag);
	}
	void ButtonActiveSetting(ButtonType someButtonType, bool someActiveFlag)
	{
		switch (someButtonType)
		{
			case ButtonType.Left:
				btn1.gameObject.SetActive(someActiveFlag);
				break;
			case ButtonType.Center:
				btn2.gameObject.SetActive(someActiveFlag);
				break;
			case ButtonType.Right:
				btn3.gameObject.SetActive(someActiveFlag);
				break;
		}
	}

	/// <summary>
	/// Numbers 1 to 3 map to txt1 to txt3; any other number does nothing.
	/// </summary>
	void ButtonTitleSetting(int someNumber, string someBtnTitle, bool someTextRed)
	{
		if (someNumber == 1)
		{
			txt1.SetText(!someTextRed ? someBtnTitle : someBtnTitle.Red());
		}
		else if (someNumber == 2)
		{
			txt2.SetText(!someTextRed ? someBtnTitle : someBtnTitle.Red());
		}
		else if (someNumber == 3)
		{
			txt3.SetText(!someTextRed ? someBtnTitle : someBtnTitle.Red());
		}
	}

	/// <summary>
	/// ボタンイベントの受付
	/// </summary>
	void ButtonEventAcceptance(
		ButtonType someType,
		object[] someParams = null)//!< ボタン押下タイプ
	{
		// 辞書定義（処理）
		Dictionary<ButtonType, Action> _dicButtonEvent = new Dictionary<ButtonType, Action>
		{
			{ ButtonType.Close, () => { ButtonEventClose(); } },
			{ ButtonType.Reopen, () => { ButtonEventReopen(); } },
			{ ButtonType.Levelup, () => { ButtonEventLevelup(); } },
			{ ButtonType.Craft, () => { ButtonEventCraft(); } },
			{ ButtonType.EffectSkip, () => { ButtonEventEffectSkip(); } }
		};

		// Left, Center, Right and None have no entry and only log a warning.
		if (_dicButtonEvent.ContainsKey(someType))
		{
			// While an action is running, every further dispatched click is dropped, including
			// Close.
			if (flagBtnEventRun)
			{
				Debug.Log("CardVarietyModal ： ButtonEventAcceptance ： flagBtnEventRun = ON : You can not run a new button event!!".Yellow());
				return;
			}

			// Set before the handler runs; Reopen and the first stage of EffectSkip clear it at
			// once, Levelup and Craft only after the network reply and effect start, and Close
			// leaves it set.
			flagBtnEventRun = true;
			_dicButtonEvent[someType]();
			Debug.Log("CardVarietyModal ： ButtonEventAcceptance ： " + someType);
			return;
		}
		else
		{
			Debug.LogWarning("CardVarietyModal ： ButtonEventAcceptance ： " + someType + " ： Dictionary Key Not Found!!");
		}
	}

	/// <summary>
	/// ボタンイベント用メソッド：×ボタン押下
	/// </summary>
	void ButtonEventClose()
	{
		// Calls the callback given to Init; nothing else is done here.
		closeEvent();
	}

	/// <summary>
	/// ボタンイベント用メソッド：「OK」ボタン押下「再表示」
	/// </summary>
	void ButtonEventReopen()
	{
		Init(cardStatus, false, null);
		// Cleared after Init so the rebuilt buttons accept clicks again.
		flagBtnEventRun = false;
	}

	/// <summary>
	/// ボタンイベント用メソッド：「OK」ボタン押下「レベルアップ」
	/// </summary>
	void ButtonEventLevelup()
	{
		// crd1210
		ConnectCrd1210(() => 
		{
			// 演出開始
			EffectStart(true);
			// Runs only inside the success callback, so the guard stays set while the request is
			// pending.
			flagBtnEventRun = false;
		});
	}

	/// <summary>
	/// ボタンイベント用メソッド：「OK」ボタン押下「クラフト」
	/// </summary>
	void ButtonEventCraft()
	{
		// cft1210
		ConnectCft1210(() =>
		{
			// 演出開始
			EffectStart(false);
			flagBtnEventRun = false;
		});
	}

	/// <summary>
	/// ボタンイベント用メソッド：演出スキップ
	/// </summary>
	void ButtonEventEffectSkip()
	{
		// Two-stage skip: before animation 1 it jumps there and reveals the card as Update does;
		// once there, a second press destroys the effect, hides its card and the skip button, and
		// closes.
		SingletonMonoBehaviour<SoundManager>.Instance.StopSE();
		if (EffectController.GetAnimationNo(effectObject) < 1)
		{
			EffectController.SetAnimationNo(effectObject, 1);
			effectCardObjectParent.SetActive(true);
			effectCardObjectView = true;
			flagBtnEventRun = false;
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se106b", 0f, false);
		}
		else
		{
			effectController.DestroyEffect(effectName);
			effectCardObjectParent.SetActive(false);
			btnEffectSkip.gameObject.SetActive(false);
			closeEvent();
		}
	}

	/// <summary>
	/// Connect受付
	/// </summary>
	void ConnectAcceptance<T>(
		ConnectionCode someConnectionCode,	//!< コネクトコード
		Action<T> someSuccessAction)		//!< 成功時のアクション
	{
		// An unmatched code leaves the scheme empty, logs a warning, and the request is still
		// sent.
		string _scheme = string.Empty;

		switch (someConnectionCode)
		{
			case ConnectionCode.crd1210:
				{
					_scheme = "crd1210";
					break;
				}
			case ConnectionCode.cft1210:
				{
					_scheme = "cft1210";
					break;
				}
			default:
				{
					Debug.LogWarning("CardVarietyModal ： ConnectAcceptance ： " + someConnectionCode + " ： Switch Case Not Found!!");
					break;
				}
		}

		Dictionary<string, object> _nodeParam = new Dictionary<string, object>
		{
			{ "code", _scheme }
		};

		// リクエストデータ設定
		RequestDataSetting(someConnectionCode, ref _nodeParam);

		// The request body nests the code and the mode-specific fields under node_param.
		Dictionary<string, object> _param = new Dictionary<string, object>
		{
			{ "node_param", _nodeParam }
		};

		SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<T>(
			someConnectionCode,
			_param,
			Success =>
			{
				someSuccessAction(Success);
			},
			true);
	}

	/// <summary>
	/// RequestData設定
	/// </summary>
	void RequestDataSetting(ConnectionCode someConnectionCode,
		ref Dictionary<string, object> someParam)
	{
		switch (someConnectionCode)
		{
			case ConnectionCode.crd1210:
				{
					// Level-up identifies the owned copy by index, while craft sends card_id plus
					// the ether price from GetCraftPrice.
					someParam.Add("index", cardStatus.index);
					break;
				}
			case ConnectionCode.cft1210:
				{
					someParam.Add("card_id", cardStatus.cardId);
					someParam.Add("point", GetCraftPrice());
					break;
				}
			default: break;
		}
	}

	/// <summary>
	/// CRD1210通信
	/// </summary>
	void ConnectCrd1210(
		Action someConnectEndAction)
	{
		// adjust tracker
		if (cardStatus.lv == 1)
		{
			// Analytics events are sent through the Adjust SDK only for levels 1 and 2, before the
			// request is made and regardless of its outcome.
			com.adjust.sdk.Adjust.trackEvent(new com.adjust.sdk.AdjustEvent("UPGRADE1_EVENT_TOKEN"));
		}
		else if(cardStatus.lv == 2)
		{
			com.adjust.sdk.Adjust.trackEvent(new com.adjust.sdk.AdjustEvent("UPGRADE2_EVENT_TOKEN"));
		}

		// On success the shared card list is rebuilt before the caller's action, so the effect
		// starts with updated data.
		ConnectAcceptance<NodeDataCRD1210>(
			ConnectionCode.crd1210,
			Success =>
			{
				// ユーザデータ更新
				UpdateUserCardData(Success.user_card_data);

				// 通信終了時呼出しアクション
				someConnectEndAction();
			});
	}

	/// <summary>
	/// CFT1210通信
	/// </summary>
	void ConnectCft1210(
		Action someConnectEndAction)
	{
		ConnectAcceptance<NodeDataCFT1210>(
			ConnectionCode.cft1210,
			Success =>
			{
				// ユーザデータ更新
				UpdateUserCardData(Success.user_card_data);

				// 通信終了時呼出しアクション
				someConnectEndAction();
			});
	}

	/// <summary>
	/// Polls the playing effect until its animation number reaches 1, then reveals the result card,
	/// clears the button guard and plays a sound; effectCardObjectView stops this from repeating.
	/// </summary>
	void Update()
	{
		if (effectCardObjectView)
		{
			return;
		}

		if (effectObject != null && EffectController.GetAnimationNo(effectObject) == 1)
		{
			effectCardObjectParent.SetActive(true);
			effectCardObjectView = true;
			flagBtnEventRun = false;
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se106b", 0f, false);
		}
	}

	// エフェクト演出開始
	void EffectStart(bool someEffectType)
	{
		// The result card stays hidden until Update or the skip button reveals it.
		effectCardObjectParent.SetActive(false);
		btnEffectSkip.gameObject.SetActive(true);

		// true picks the level-up effect and false the craft effect; the name is kept so the skip
		// button can destroy it later.
		effectName = someEffectType ? "effect100" : "effect500";
		effectObject = effectController.PlayAnimations(effectName, new Vector3(), true);
		effectObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se106", 0f, false);
	}
}
