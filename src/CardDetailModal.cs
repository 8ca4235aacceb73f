/*
 * Fills a card detail modal for one CardStatus and routes its buttons. Init stores the status and
 * builds the card images, name texts, gauge, skill list and story text. It then wires the buttons.
 * Close, sell, level-up and craft clicks go straight to the caller's callback with the current
 * cardStatus. Zoom, lock, tab, favorite and collection clicks go through ButtonEventAcceptance,
 * which admits one handler at a time through flagBtnEventRun until that handler clears it. Lock
 * toggling, favorite setting and the profile fetch all go through ConnectAcceptance, which builds
 * a node_param request per connection code, while costs and required counts come from per-rarity
 * tables indexed by rare - 1 and lv - 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PrideTor;

/// <summary>
/// カード詳細モーダル.
/// </summary>
public class CardDetailModal : MonoBehaviour
{
    /// <summary>
    /// 強化価格のベース値
    /// </summary>
    private const int reinforceBaseCost = 2000;
    /// <summary>
    /// カードの最大レベル
    /// </summary>
    private const int cardLevelMax = 3;

    //---------- UnityEditor 反映を確実にする ----------
    /// <summary>
    /// カードイメージプレファブ参照UI
    /// </summary>
    [SerializeField]
    private GameObject cardImageUi;

    /// <summary>
    /// モーダル背景ボタン
    /// </summary>
    [SerializeField]
    private Button btnModalBG;
    /// <summary>
    /// モーダルクローズボタン
    /// </summary>
    [SerializeField]
    private Button btnModalClose;
    /// <summary>
    /// お気に入り変更ボタン
    /// </summary>
    [SerializeField]
    private Button btnFavoriteChange;
    /// <summary>
    /// カードロック切り替えボタン
    /// </summary>
    [SerializeField]
    private Button btnLockTypeChange;
    /// <summary>
    /// 鍵・ロックアイコン
    /// </summary>
    [SerializeField]
    private Image imgLock;
    /// <summary>
    /// 鍵・アンロックアイコン
    /// </summary>
    [SerializeField]
    private Image imgUnlock;
    /// <summary>
    /// カードズームオープンボタン
    /// </summary>
    [SerializeField]
    private Button btnZoomCardOpen;
    /// <summary>
    /// カードイメージ親オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject cardObjectParent;
    /// <summary>
    /// グレーアウト画像
    /// </summary>
    [SerializeField]
    private Image imgGrayout;

    /// <summary>
    /// カードズーム親オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject zoomCardParent;
    /// <summary>
    /// カードズームオブジェクト親オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject zoomCardObjectParent;
    /// <summary>
    /// カードズームクローズボタン
    /// </summary>
    [SerializeField]
    private Button btnZoomCardClose;

    /// <summary>
    /// カード名テキスト
    /// </summary>
    [SerializeField]
    private Text txtCardName;
    /// <summary>
    /// 職業タイプテキスト
    /// </summary>
    [SerializeField]
    private Text txtJobType;
    /// <summary>
    /// レアリティテキスト
    /// </summary>
    [SerializeField]
    private Text txtRarity;
    /// <summary>
    /// イラスト作者テキスト
    /// </summary>
    [SerializeField]
    private Text txtIllust;

    /// <summary>
    /// デッキに使われているカードかどうか
    /// </summary>
    [SerializeField]
    private GameObject objDeckBuiltInDataParent;

    /// <summary>
    /// レベルオブジェクト親オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject objLevelParent;
    /// <summary>
    /// レベルイメージ画像
    /// </summary>
    [SerializeField]
    private Image imgLevel;

    /// <summary>
    /// ゲージオブジェクト親オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject objGaugeParent;
    /// <summary>
    /// ゲージイメージ画像
    /// </summary>
    [SerializeField]
    private Image imgGauge;
    /// <summary>
    /// カード枚数テキスト
    /// </summary>
    [SerializeField]
    private Text txtGauge;

    /// <summary>
    /// プレファブオブジェクト_見出しテキスト
    /// </summary>
    [SerializeField]
    private GameObject prefabTitleTextObject;

    /// <summary>
    /// プレファブオブジェクト_区切り線画像
    /// </summary>
    [SerializeField]
    private GameObject prefabLineImageObject;

    /// <summary>
    /// プレファブオブジェクト_メインテキスト
    /// </summary>
    [SerializeField]
    private GameObject prefabMainTextObject;

    /// <summary>
    /// スキルボタン
    /// </summary>
    [SerializeField]
    private Button btnSkillView;
    /// <summary>
    /// スキルイメージ
    /// </summary>
    [SerializeField]
    private Image imgSkillView;
    /// <summary>
    /// ストーリーボタン
    /// </summary>
    [SerializeField]
    private Button btnStoryView;
    /// <summary>
    /// ストーリーイメージ
    /// </summary>
    [SerializeField]
    private Image imgStoryView;

    /// <summary>
    /// スキルデータ親オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject objSkillDataParent;
    /// <summary>
    /// スキルデータコンテントオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject objSkillDataContent;

    /// <summary>
    /// ストーリーデータ親オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject objHistoryDataParent;
    /// <summary>
    /// ストーリーデータコンテントオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject objHistoryDataContent;

    /// <summary>
    /// 売却ボタン
    /// </summary>
    [SerializeField]
    private Button btnOpenSellPopup;
    /// <summary>
    /// 売却ボタングレーアウト画像
    /// </summary>
    [SerializeField]
    private Image imgOpenSellGrayout;
    /// <summary>
    /// 売却ボタンテキスト
    /// </summary>
    [SerializeField]
    private Text txtOpenSellPopup;
    /// <summary>
    /// レベルアップボタン
    /// </summary>
    [SerializeField]
    private Button btnOpenLevelupPopup;
    /// <summary>
    /// レベルアップボタングレーアウト画像
    /// </summary>
    [SerializeField]
    private Image imgOpenLevelupGrayout;
    /// <summary>
    /// レベルアップボタンテキスト
    /// </summary>
    [SerializeField]
    private Text txtOpenLevelupPopup;
    /// <summary>
    /// クラフトボタン
    /// </summary>
    [SerializeField]
    private Button btnOpenCraftPopup;
    /// <summary>
    /// クラフトボタングレーアウト画像
    /// </summary>
    [SerializeField]
    private Image imgOpenCraftGrayout;
    /// <summary>
    /// クラフトボタンテキスト
    /// </summary>
    [SerializeField]
    private Text txtOpenCraftPopup;
    /// <summary>
    /// カード一覧への遷移ボタン
    /// </summary>
    [SerializeField]
    private Button btnGotoCardCollection;

    /// <summary>
    /// ゲージ切り替えスプライトリスト
    /// </summary>
    [SerializeField]
    private List<Sprite> gaugeSpriteList = new List<Sprite>();
    /// <summary>
    /// レベル表示切り替えスプライトリスト
    /// </summary>
    [SerializeField]
    private List<Sprite> levelSpriteList = new List<Sprite>();

    //---------- 変数 ----------
    /// <summary>
    /// スキルorストーリーフラグ
    /// </summary>
    private bool flagSkillOrHistory;
    /// <summary>
    /// モーダル操作許可フラグ
    /// </summary>
    private bool flagBtnEventRun;

    /// <summary>
    /// カードステータス情報
    /// </summary>
    CardStatus cardStatus = new CardStatus();
    /// <summary>
    /// プロフィール情報(お気に入りカードの設定値を利用)
    /// </summary>
    NodeDataPrf1110 nodedataPrf1110 = new NodeDataPrf1110();

    //---------- 定数 ----------
	#region 強化用のベース値
	/// <summary>
	/// カードの強化に必要なカードの枚数
	/// 外側がレアリティに対応
	/// 内側はレベルに対応
	/// </summary>
    private readonly List<List<int>> reinforceRequiredCountList = new List<List<int>>()
    {
        new List<int>() {20, 30, 1},  //ノーマル
        new List<int>() {4,  5,  1},  //レア
        new List<int>() {3,  4,  1},  //スーパーレア
        new List<int>() {2,  3,  1},  //ウルトラレア
    };

    /// <summary>
    /// カードクラフトの消費コストリスト
    /// </summary>
    private readonly List<int> craftCostList = new List<int>()
    {
        1,      //ノーマル
		200,	//レア
		800,	//スーパーレア
		4000,	//ウルトラレア
    };

	/// <summary>
	/// レアリティごとの倍率(基本値にかける値)
	/// </summary>
	private readonly List<int> rarityRateList = new List<int>()
	{
            1,         //ノーマル
			2,         //レア
			4,         //スーパーレア
			16,        //ウルトラレア
	};
	#endregion

    //---------- public method 
    /// <summary>
    /// Init
    /// </summary>
    /// <param name="someCardStatus">カードステータス</param>
    /// <param name="someOutsideEvent">ボタンイベント転送先</param>
    /// <param name="someProfile">プロフィールからの遷移かどうか</param>
    /// <param name="someProfileMyself">自分のプロフィールかどうか</param>
    public void Init(CardStatus someCardStatus, Action<ButtonType, CardStatus> someOutsideEvent, bool someProfile = false, bool someProfileMyself = true)
    {
        // The status is stored before any Setting call because every one of them reads this field,
        // and it is also the value each outside callback below passes on.
        cardStatus = someCardStatus;

        //パラメータ設定
        SettingParameter();
        //ロック設定
        SettingLock();
        //ゲージ設定
        SettingGauge();
        //スキルデータ設定
        SettingSkillData();
        //ストーリーデータ設定
        SettingHistoryData();
        //初期
        SettingViewMode(true);

        //モーダル背景ボタンをクリックされた時の処理を登録
        btnModalBG.onClick.AddListener(() =>
        {
            // The lambda reads the cardStatus field at click time, not the argument. After a lock
            // toggle replaces the field, the caller therefore receives the refreshed status.
            someOutsideEvent(ButtonType.Close, cardStatus);
        });

        //モーダルクローズボタンをクリックされた時の処理を登録
        btnModalClose.onClick.AddListener(() =>
        {
            // Both the background and the close button send ButtonType.Close; what closing means
            // is left to whatever someOutsideEvent does.
            someOutsideEvent(ButtonType.Close, cardStatus);
        });

        //売却ボタンをクリックされた時の処理を登録
        btnOpenSellPopup.onClick.AddListener(() =>
        {
            // Sell, level-up and craft are not handled in this class; their clicks only forward
            // the button type and the current status.
            someOutsideEvent(ButtonType.OpenSell, cardStatus);
        });

        //レベルアップボタンをクリックされた時の処理を登録
        btnOpenLevelupPopup.onClick.AddListener(() =>
        {
            // SettingButtonView and SettingModalLayout run after these registrations. Because
            // SettingModalLayout comes last, its profile-mode hiding overrides whatever
            // SettingButtonView set for these buttons.
            someOutsideEvent(ButtonType.OpenLevelup, cardStatus);
        });

        //クラフトボタンをクリックされた時の処理を登録
        btnOpenCraftPopup.onClick.AddListener(() =>
        {
            // These listeners are added on every Init call, so running Init again on the same
            // instance adds a further listener to each button and instantiates further children.
            someOutsideEvent(ButtonType.OpenCraft, cardStatus);
        });

        //ボタンイベント設定
        SettingButtonEvent();
        //ボタン表示設定
        SettingButtonView();
        //モーダルレイアウト設定
        SettingModalLayout(someProfile, someProfileMyself);
    }

    /// <summary>
    /// パラメータ設定
    /// </summary>
    private void SettingParameter()
    {
        // The same prefab is instantiated twice: once here with DEFAULT for the modal body, and
        // once below with DETAIL for the zoom panel, both from the same cardStatus.
        GameObject cardImageObject = Instantiate(cardImageUi);
        // SetParent with false keeps the local transform values rather than world ones; the next
        // two lines then reset position to the parent origin and scale to one.
        cardImageObject.transform.SetParent(cardObjectParent.transform, false);
        cardImageObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        cardImageObject.transform.localScale = new Vector3(1f, 1f, 1f);
        // SetStatus runs before SetActive, so the image already holds the card data when it first
        // becomes visible.
        cardImageObject.GetComponent<CardImageUI>().SetStatus(cardStatus, CARD_IMAGE_TYPE.DEFAULT);
        cardImageObject.SetActive(true);

        // This second copy sits under zoomCardObjectParent, whose parent zoomCardParent is hidden
        // a few lines below and toggled later by ButtonEventZoomCardControl.
        GameObject zoomCardImageObject = Instantiate(cardImageUi);
        zoomCardImageObject.transform.SetParent(zoomCardObjectParent.transform, false);
        zoomCardImageObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        zoomCardImageObject.transform.localScale = new Vector3(1f, 1f, 1f);
        zoomCardImageObject.GetComponent<CardImageUI>().SetStatus(cardStatus, CARD_IMAGE_TYPE.DETAIL);
        zoomCardImageObject.SetActive(true);

        //カードズームは初期非表示
        zoomCardParent.SetActive(false);

        //カードグレーアウト設定(所持枚数がゼロだった場合表示)
        imgGrayout.gameObject.SetActive(!GetReinforceOrCraft());

        //カード名設定
        txtCardName.SetText(cardStatus.name);
        //職業タイプ名設定
        txtJobType.SetText(GetJobTypeName());
        //レアリティ名設定
        txtRarity.SetText(GetRarityTypeName());
        //イラスト作者設定
        txtIllust.SetText(cardStatus.illust);

        //デッキに使われているカードの場合は表示
        objDeckBuiltInDataParent.SetActive(cardStatus.isDeckUse);

        //カードレベルイメージ切替え
        imgLevel.sprite = (cardStatus.lv == 1) ? levelSpriteList[0] :
                        (cardStatus.lv == 2) ? levelSpriteList[1] : levelSpriteList[2];
    }

    /// <summary>
    /// ロック設定
    /// </summary>
    private void SettingLock()
    {
        // favorite holds the lock state here, not a favorite-card choice: 0 shows the unlock icon
        // and 1 shows the lock icon, and any other value hides both. RequestDataSetting reads the
        // same field to choose the lock direction.
        int buf = cardStatus.favorite;
        imgUnlock.gameObject.SetActive((buf == 0) ? true : false);
        imgLock.gameObject.SetActive((buf == 1) ? true : false);
    }

    /// <summary>
    /// ゲージ設定
    /// </summary>
    private void SettingGauge()
    {
        //必要な枚数
        int requiredValue = GetReinforceRequiredCount();

        //ゲージ色
        if (cardStatus.lv >= cardLevelMax)
        {
            // At the maximum level the third sprite is used whatever the count;
            // GetReinforceRequiredCount still returns 1 there, because every rarity's third entry
            // is 1.
            imgGauge.sprite = gaugeSpriteList[2];
        }
        else if (cardStatus.num >= requiredValue)
        {
            // Enough copies for the next level: the second sprite.
            imgGauge.sprite = gaugeSpriteList[1];
        }
        else if (cardStatus.num < requiredValue)
        {
            // Fewer copies than required: the first sprite. Example: a レア card (rare 2) at lv 1
            // needs 4, so with num 3 this branch is taken.
            imgGauge.sprite = gaugeSpriteList[0];
        }

        //ゲージ量
        float setting = (float)cardStatus.num / (float)requiredValue;

        //枚数がゲージ量に到達している場合
        if (setting >= 1f)
        {
            //ゲージ量は1.0fでMAX
            setting = 1f;
        }

        //ゲージ設定
        imgGauge.fillAmount = setting;

        //Lv3の場合は必要枚数を表示しない
        if (cardStatus.lv >= cardLevelMax)
        {
            // The fill ratio above still applies at max level. With a required count of 1, any num
            // of 1 or more shows a full gauge, while the text hides the required count.
            txtGauge.SetText("{0} / ‐‐", cardStatus.num);
        }
        //Lv1,2の場合は必要枚数を表示
        else
        {
            // Example: rare 2, lv 1, num 3 gives required 4, fill 0.75 and the text 3 / 4. With
            // num 6 the fill is clamped to 1 and the text reads 6 / 4.
            txtGauge.SetText("{0} / {1}", cardStatus.num, requiredValue);
        }
    }

    /// <summary>
    /// スキルデータ設定
    /// </summary>
    private void SettingSkillData()
    {
        //固有スキルの配列番号
        int value = 0;

        //固有スキルのデータ数(foreach)だけ実行する
        foreach (Skill skill in cardStatus.skillList)
        {
            //見出しテキスト
            GameObject titleTextObject = Instantiate(prefabTitleTextObject);
            // Each skill adds three children to the skill content, in order: heading, separator
            // line, body text. SetParent appends each as the last child, so the sibling order
            // follows this loop.
            titleTextObject.transform.SetParent(objSkillDataContent.transform, false);
            titleTextObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            titleTextObject.transform.localScale = new Vector3(1f, 1f, 1f);
            // value advances in step with the foreach, so skillList[value] is the current skill.
            // The heading shows its name and the body below shows its sum.
            titleTextObject.GetComponentInChildren<Text>().text = cardStatus.skillList[value].name;
            //区切り線
            GameObject lineImageObject = Instantiate(prefabLineImageObject);
            // The separator carries no text; only its position between heading and body matters.
            lineImageObject.transform.SetParent(objSkillDataContent.transform, false);
            lineImageObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            lineImageObject.transform.localScale = new Vector3(1f, 1f, 1f);
            //データテキスト
            GameObject mainTextObject = Instantiate(prefabMainTextObject);
            mainTextObject.transform.SetParent(objSkillDataContent.transform, false);
            mainTextObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            mainTextObject.transform.localScale = new Vector3(1f, 1f, 1f);
            // Nothing here clears earlier children, so the content holds exactly what this loop
            // added for the current cardStatus.
            mainTextObject.GetComponentInChildren<Text>().text = cardStatus.skillList[value].sum;

            //数値更新
            value++;
        }
    }

    /// <summary>
    /// ストーリーデータ設定
    /// </summary>
    private void SettingHistoryData()
    {
        // sum holds the whole story text. Its first line becomes the heading and the remainder the
        // body.
        string buf = cardStatus.sum;
        // Example: for a text of Title, a newline, then Body, IndexOf gives 5 and index 6.
        // Substring(0, 6) still ends with the newline, which Replace removes, leaving the heading
        // Title and the body Body.
        string select = string.Empty;
        //最初の改行の次の位置を取得
        int index = buf.IndexOf("\n") + 1;

        //改行が無い場合は既定の見出し
        if (index < 1)
        {
            // IndexOf returns -1 when there is no newline, so index becomes 0. That leads here: a
            // fixed heading, with the whole text left in buf as the body.
            select = "ストーリー";
        }
        //見出し、テキスト分割
        else
        {
            //最初の改行まで
            select = buf.Substring(0, index).Replace("\n", string.Empty);
            //その後の文章
            buf = buf.Substring(index);
        }

        //見出しテキスト
        GameObject titleTextObject = Instantiate(prefabTitleTextObject);
        // The story content gets the same three-child pattern as each skill: heading, separator,
        // body.
        titleTextObject.transform.SetParent(objHistoryDataContent.transform, false);
        titleTextObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        titleTextObject.transform.localScale = new Vector3(1f, 1f, 1f);
        // An unowned card (num 0) shows ？ instead of the heading, matching the grayout that
        // SettingParameter turns on for the same condition.
        titleTextObject.GetComponentInChildren<Text>().text = GetReinforceOrCraft() ? select : "？";
        //区切り線
        GameObject lineImageObject = Instantiate(prefabLineImageObject);
        lineImageObject.transform.SetParent(objHistoryDataContent.transform, false);
        lineImageObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        lineImageObject.transform.localScale = new Vector3(1f, 1f, 1f);
        //データテキスト
        GameObject mainTextObject = Instantiate(prefabMainTextObject);
        mainTextObject.transform.SetParent(objHistoryDataContent.transform, false);
        mainTextObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        mainTextObject.transform.localScale = new Vector3(1f, 1f, 1f);
        // The body is hidden the same way, so an unowned card reveals neither part of its story.
        mainTextObject.GetComponentInChildren<Text>().text = GetReinforceOrCraft() ? buf : "？";
    }

    /// <summary>
    /// ボタン表示設定
    /// </summary>
    private void SettingButtonView()
    {
        //売却・クラフトボタンは操作不可
        btnOpenSellPopup.interactable = false;
        btnOpenCraftPopup.interactable = false;

        //レベルが3の場合はLVボタンを消す
        if (cardStatus.lv >= cardLevelMax)
        {
            //非アクティブ設定（レベルボタン)
            SettingButtonActive(ButtonType.OpenLevelup, false);
        }

        // A lack of copies takes precedence over a lack of gold. With too few copies, the button
        // is made non-interactable and given a gray title, and the gold check is skipped. With
        // enough copies but gold in UserData.Nodehead below GetReinforcePrice, the button stays
        // interactable and only gets a white title and the grayout overlay. Example: rare 3 at lv
        // 2 costs 2000 × 2 × 4 = 16000.
        if (cardStatus.num < GetReinforceRequiredCount())
        {
            btnOpenLevelupPopup.interactable = false;
            // This gray color is written as an inline rich-text tag, while SettingButtonTitle uses
            // the StringExtensions color helpers.
            txtOpenLevelupPopup.text = "<color=#7B7B7BFF>LVアップ</color>";
        }
        else if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.gold < GetReinforcePrice())
        {
            //テキストの色を白にして表示
            SettingButtonTitle(ButtonType.OpenLevelup, false);
            //グレーアウト適用
            SettingButtonGrayout(ButtonType.OpenLevelup, true);
        }
    }

    /// <summary>
    /// ボタン表示設定(GameObjectのアクティブを切り替える)
    /// </summary>
    /// <param name="someButtonType">対象ボタン</param>
    /// <param name="someActiveFlag">表示するかどうか</param>
    private void SettingButtonActive(ButtonType someButtonType, bool someActiveFlag)
    {
        //売却ボタン設定
        if (someButtonType == ButtonType.OpenSell)
        {
            // The three ifs are independent, but a ButtonType matches at most one of them; any
            // other type changes nothing.
            btnOpenSellPopup.gameObject.SetActive(someActiveFlag);
        }
        //レベルアップボタン設定
        if (someButtonType == ButtonType.OpenLevelup)
        {
            btnOpenLevelupPopup.gameObject.SetActive(someActiveFlag);
        }
        //クラフトボタン設定
        if (someButtonType == ButtonType.OpenCraft)
        {
            btnOpenCraftPopup.gameObject.SetActive(someActiveFlag);
        }
    }

    /// <summary>
    /// ボタンテキスト色設定
    /// </summary>
    /// <param name="someButtonType">対象ボタン</param>
    /// <param name="someTextRedFlag">赤くするかどうか</param>
    private void SettingButtonTitle(ButtonType someButtonType, bool someTextRedFlag)
    {
        //売却ボタン設定
        if (someButtonType == ButtonType.OpenSell)
        {
            // someTextRedFlag chooses between the red and white StringExtensions wrappers around
            // the fixed label.
            txtOpenSellPopup.SetText(someTextRedFlag ? StringExtensions.Red("売却") : StringExtensions.White("売却"));
        }
        //レベルアップボタン設定
        if (someButtonType == ButtonType.OpenLevelup)
        {
            txtOpenLevelupPopup.SetText(someTextRedFlag ? StringExtensions.Red("Lvアップ") : StringExtensions.White("Lvアップ"));
        }
        //クラフトボタン設定
        if (someButtonType == ButtonType.OpenCraft)
        {
            txtOpenCraftPopup.SetText(someTextRedFlag ? StringExtensions.Red("クラフト") : StringExtensions.White("クラフト"));
        }
    }

    /// <summary>
    /// ボタングレーアウト設定
    /// </summary>
    /// <param name="someButtonType">対象ボタン</param>
    /// <param name="someGrayoutFlag">グレーアウトするかどうか</param>
    private void SettingButtonGrayout(ButtonType someButtonType, bool someGrayoutFlag)
    {
        //売却ボタン設定
        if (someButtonType == ButtonType.OpenSell)
        {
            // Grayout only toggles the overlay image's GameObject; the button's interactable state
            // is left as it was.
            imgOpenSellGrayout.gameObject.SetActive(someGrayoutFlag);
        }
        //レベルアップボタン設定
        if (someButtonType == ButtonType.OpenLevelup)
        {
            imgOpenLevelupGrayout.gameObject.SetActive(someGrayoutFlag);
        }
        //クラフトボタン設定
        if (someButtonType == ButtonType.OpenCraft)
        {
            imgOpenCraftGrayout.gameObject.SetActive(someGrayoutFlag);
        }
    }

    /// <summary>
    /// スキルorストーリー
    /// </summary>
    /// <param name="someViewMode">スキルかどうか</param>
    private void SettingViewMode(bool someViewMode)
    {
        //値が同じ場合は、実行しない(表示状態維持)
        if (flagSkillOrHistory == someViewMode)
        {
            // flagSkillOrHistory starts false, so Init's first call with true gets past this guard
            // and sets up the skill view. A later click on the tab that is already active returns
            // here without changing anything.
            return;
        }

        //設定値反映
        flagSkillOrHistory = someViewMode;

        if (flagSkillOrHistory)
        {
            // Skill mode: the skill data and its tab image are shown, and the story data and its
            // tab image are hidden.
            objSkillDataParent.SetActive(true);
            objHistoryDataParent.SetActive(false);
            imgSkillView.gameObject.SetActive(true);
            imgStoryView.gameObject.SetActive(false);
        }
        else
        {
            // Story mode is the exact mirror, so exactly one of the two panels is active after any
            // call that gets past the guard.
            objSkillDataParent.SetActive(false);
            objHistoryDataParent.SetActive(true);
            imgSkillView.gameObject.SetActive(false);
            imgStoryView.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// ボタンイベント設定
    /// </summary>
    private void SettingButtonEvent()
    {
        //カードズーム開くボタン
        btnZoomCardOpen.onClick.AddListener(() => { ButtonEventAcceptance(ButtonType.ZoomCardOpen); });
        //カードズーム閉じるボタン
        btnZoomCardClose.onClick.AddListener(() => { ButtonEventAcceptance(ButtonType.ZoomCardClose); });
        //鍵変更ボタン
        btnLockTypeChange.onClick.AddListener(() => { ButtonEventAcceptance(ButtonType.LockTypeChange); });
        //スキルボタン
        btnSkillView.onClick.AddListener(() => { ButtonEventAcceptance(ButtonType.ViewModeChange, new object[] { true }); });
        //ストーリーボタン
        btnStoryView.onClick.AddListener(() => { ButtonEventAcceptance(ButtonType.ViewModeChange, new object[] { false }); });
        //カード一覧へ遷移するボタン
        btnGotoCardCollection.onClick.AddListener(() => { ButtonEventAcceptance(ButtonType.GotoCardCollection); });
        //お気に入り変更ボタン
        btnFavoriteChange.onClick.AddListener(() => { ButtonEventAcceptance(ButtonType.FavoriteChange, new object[] { false }); });
    }

    /// <summary>
    /// モーダルレイアウト設定
    /// </summary>
    /// <param name="someProfile">プロフィールからの遷移かどうか</param>
    /// <param name="someProfileMyself">自分のプロフィールかどうか</param>
    private void SettingModalLayout(bool someProfile, bool someProfileMyself)
    {
        //プロフィールからの遷移の場合
        if (someProfile)
        {
            //売却ボタンを非表示
            btnOpenSellPopup.gameObject.SetActive(false);
            //レベルアップボタンを非表示
            btnOpenLevelupPopup.gameObject.SetActive(false);
            //クラフトボタンを非表示
            btnOpenCraftPopup.gameObject.SetActive(false);
            //お気に入りに設定ボタンを非表示
            btnFavoriteChange.gameObject.SetActive(false);

            //自分のプロフィールの場合
            if (someProfileMyself)
            {
                //カード一覧へ遷移するボタンを表示
                btnGotoCardCollection.gameObject.SetActive(true);
            }
            //相手のプロフィールの場合
            else
            {
                //ロックタイプ変更ボタンを非表示
                btnLockTypeChange.gameObject.SetActive(false);
                //ゲージオブジェクトを非表示
                objGaugeParent.SetActive(false);
                //デッキ内に使用されているアイコンを非表示
                objDeckBuiltInDataParent.SetActive(false);
            }
        }
        //コレクションからの遷移の場合
        else
        {
            //プロフィール情報取得
            ConnectPrf1110(() =>
            {
                //お気に入りに設定ボタンを表示
                btnFavoriteChange.gameObject.SetActive(true);

                //このカードがお気に入りに選んでいるカードだった場合は操作できない
                btnFavoriteChange.interactable = (nodedataPrf1110.favorite_card_id == cardStatus.cardId) ? false : true;
            });
        }
    }

    /// <summary>
    /// Button操作受付
    /// </summary>
    /// <param name="someType">ButtonType</param>
    /// <param name="someParams">パラメーター</param>
    private void ButtonEventAcceptance(ButtonType someType, object[] someParams = null)
    {
        // The table is rebuilt on every click, so each lambda captures this call's someParams.
        // ViewModeChange casts someParams[0] to bool, and the argument passed for FavoriteChange
        // is not read.
        Dictionary<ButtonType, System.Action> buttonEvent = new Dictionary<ButtonType, Action>()
        {
            { ButtonType.LockTypeChange,    () => { ButtonEventLockTypeChange(); } },
            { ButtonType.ZoomCardOpen,      () => { ButtonEventZoomCardControl(true); } },
            { ButtonType.ZoomCardClose,     () => { ButtonEventZoomCardControl(false); } },
            { ButtonType.ViewModeChange,    () => { ButtonEventViewModeChange((bool)someParams[0]); } },
            { ButtonType.GotoCardCollection,() => { ButtonEventGotoCardCollection(); } },
            { ButtonType.FavoriteChange,    () => { ButtonEventFavoriteChange(); } },
        };

        // Types without an entry (None, Close, OpenSell, OpenLevelup, OpenCraft) only log a
        // warning and leave flagBtnEventRun untouched.
        if (buttonEvent.ContainsKey(someType))
        {
            //デバック表示
            if (flagBtnEventRun)
            {
                // While an earlier handler has not cleared the flag, any further mapped click is
                // logged and dropped. Lock and favorite clear it only in their network completion,
                // and collection only on cancel, so a pending request also blocks the zoom and tab
                // buttons.
                Debug.Log(StringExtensions.Yellow("CardDetailModal ： ButtonEventAcceptance ： flagBtnEventRun = ON : You can not run a new button event!!"));
                return;
            }

            //ボタン操作フラグ設定
            flagBtnEventRun = true;
            //デリゲートイベント発行
            buttonEvent[someType]();
            //デバック表示
            Debug.Log("CardDetailModal ： ButtonEventAcceptance ： " + someType);
        }
        else
        {
            //デバック表示
            Debug.LogWarning("CardDetailModal ： ButtonEventAcceptance ： " + someType + " ： Dictionary Key Not Found!!");
        }
    }

    #region ButtonEvents
    /// <summary>
    /// 鍵タイプ切り替え
    /// </summary>
    private void ButtonEventLockTypeChange()
    {
        //カード情報更新接続
        ConnectCrd1240(() =>
        {
            //ボタン操作受付を再開
            flagBtnEventRun = false;
        });
    }

    /// <summary>
    /// カードズーム制御
    /// </summary>
    /// <param name="someOpenOrClose">開くor閉じる</param>
    private void ButtonEventZoomCardControl(bool someOpenOrClose)
    {
        // Zoom only shows or hides zoomCardParent; its card image was created once in
        // SettingParameter, and the flag is cleared right away because no request is involved.
        if (someOpenOrClose)
        {
            zoomCardParent.SetActive(true);
        }
        else
        {
            zoomCardParent.SetActive(false);
        }

        //ボタン操作受付を再開
        flagBtnEventRun = false;
    }

    /// <summary>
    /// スキル/ストーリー切替え
    /// </summary>
    /// <param name="someSkillOrStory">スキルかストーリーか</param>
    private void ButtonEventViewModeChange(bool someSkillOrStory)
    {
        //指定した画面に設定
        SettingViewMode(someSkillOrStory);

        //ボタン操作受付を再開
        flagBtnEventRun = false;
    }

    /// <summary>
    /// カード一覧へ遷移する
    /// </summary>
    private void ButtonEventGotoCardCollection()
    {
        //モーダルウィンドウ表示
        ModalWindow.ModalOkCancel("お気に入りカード変更確認"
            , "お気に入りカードを\n変更しにいきますか？"
            , () =>
            {
                //カード一覧へ遷移する処理
                GotoCardCollection();
            }
            , () =>
            {
                //ボタン操作受付を再開
                flagBtnEventRun = false;
            });
    }

    /// <summary>
    /// お気に入りカードに設定する
    /// </summary>
    private void ButtonEventFavoriteChange()
    {
        //モーダルウィンドウ表示
        ModalWindow.ModalOkCancel("お気に入りカード変更確認"
            , string.Format("お気に入りカードを\n{0}\nに変更しますか？", cardStatus.name)
            , () =>
            {
                //(カスタムプロフィール)お気に入りカード変更処理
                ConnectCrd1250(() =>
                {
                    //ボタン操作受付を再開
                    flagBtnEventRun = false;
                });
            }
            , () =>
            {
                //ボタン操作受付を再開
                flagBtnEventRun = false;
            });
    }
    #endregion

    #region ConnectionAcceptance

    /// <summary>
    /// 通信受付
    /// </summary>
    /// <param name="someConnectionCode">CrdやPrfなどの接続コード</param>
    /// <param name="someSuccessAction">通信成功時の処理</param>
    private void ConnectAcceptance<T>(ConnectionCode someConnectionCode, Action<T> someSuccessAction)
    {
        //コネクションコード名を取得
        string codeName = string.Empty;
        // The name chosen here becomes the request's code entry. An unmatched code logs a warning
        // and is sent with an empty name.
        switch (someConnectionCode)
        {
            // Example: for crd1250 the request becomes node_param holding code crd1250 and
            // card_index set to cardStatus.index, assembled by this method and RequestDataSetting.
            case ConnectionCode.crd1240: codeName = "crd1240"; break;
            case ConnectionCode.crd1250: codeName = "crd1250"; break;
            case ConnectionCode.prf1110: codeName = "prf1110"; break;

            default: Debug.LogWarning("CardDetailModal ： ConnectAcceptance ： " + someConnectionCode + " ： Switch Case Not Found!!"); break;
        }

        //codeの中に格納する辞書型作成
        var param = new Dictionary<string, object>()
        {
            { "code", codeName }
        };

        //送信用パラメータ作成
        RequestDataSetting(someConnectionCode, ref param);

        //node_paramに格納するデータ
        Dictionary<string, object> request = new Dictionary<string, object>()
        {
            { "node_param", param }
        };

        //接続
        SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<T>(someConnectionCode, request, Success =>
        {
            // someSuccessAction is reached only through this success callback. The completion
            // actions handed in by ConnectCrd1240, ConnectCrd1250 and ConnectPrf1110, including
            // every flagBtnEventRun reset, therefore run only on success.
            someSuccessAction(Success);
        }, true);
    }

    #region SendData Param
    /// <summary>
    /// 各通信時に送るパラメータを設定する
    /// </summary>
    /// <param name="someConnectionCode">接続コード</param>
    /// <param name="someParam">送信用パラメータ</param>
    private void RequestDataSetting(ConnectionCode someConnectionCode, ref Dictionary<string, object> someParam)
    {
        //CRD1240 : カード情報更新接続
        if (someConnectionCode == ConnectionCode.crd1240)
        {
            //送信用パラメータ作成
            List<object> List_CardLock = new List<object>();
            // Both lists are always sent, and exactly one of them holds the card's index, chosen
            // from the current favorite value, so the request flips the lock state. Example:
            // favorite 0 puts the index in card_lock and sends card_unlock empty.
            List<object> List_CardUnlock = new List<object>();

            //現在アンロックの場合はロックする
            if (cardStatus.favorite == 0)
            {
                //鍵ごとにわける
                List_CardLock.Add(new Dictionary<string, object>()
                {
                    { "index", cardStatus.index }
                });
            }
            else
            {
                //鍵ごとにわける
                List_CardUnlock.Add(new Dictionary<string, object>()
                {
                    { "index", cardStatus.index }
                });
            }

            // Dictionary.Add throws on a duplicate key, so param must arrive holding only code;
            // ConnectAcceptance builds a fresh dictionary for each call.
            someParam.Add("card_lock", List_CardLock);
            someParam.Add("card_unlock", List_CardUnlock);
        }
        //CRD1250 : カスタムプロフィール情報設定(カードお気に入り更新)接続
        else if (someConnectionCode == ConnectionCode.crd1250)
        {
            //お気に入りに設定するカードの個体IDを送信
            someParam.Add("card_index", cardStatus.index);
        }
        //PRF1110 : プロフィール情報取得接続
        else if (someConnectionCode == ConnectionCode.prf1110)
        {
            //送信用パラメータ作成
            //「自分のコード情報」を表示したいので空文字を指定する
            someParam.Add("user_code", string.Empty);
        }
    }

    #endregion SendData Param

    //---------- prf1110 プロフィール情報取得接続
    /// <summary>
    /// プロフィール情報取得NW接続
    /// </summary>
    /// <param name="someConnectEndAction">接続終了時の処理</param>
    private void ConnectPrf1110(Action someConnectEndAction)
    {
        //通信受付
        ConnectAcceptance<NodeDataPrf1110>(ConnectionCode.prf1110, Success =>
        {
            //プロフィール情報更新処理
            nodedataPrf1110 = Success;
            //接続終了時の処理
            someConnectEndAction();
        });
    }

    //---------- crd1240 カード情報更新接続
    /// <summary>
    /// カード情報更新NW接続
    /// </summary>
    /// <param name="someConnectEndAction">接続終了時の処理</param>
    private void ConnectCrd1240(Action someConnectEndAction)
    {
        //通信受付
        ConnectAcceptance<NodeDataCRD1240>(ConnectionCode.crd1240, Success =>
        {
            //ユーザーカードデータ更新処理
            UpdateUserCardData(Success.user_card_data);
            //選択カードステータス情報更新
            cardStatus = SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find(data => data.cardId == cardStatus.cardId);
            //ロック設定
            SettingLock();
            //接続終了時の処理
            someConnectEndAction();
        });
    }

    //--------- crd1250 カスタムプロフィール情報設定(カードお気に入り更新)接続
    /// <summary>
    /// カスタムプロフィール情報設定(カードお気に入り更新)NW接続
    /// </summary>
    /// <param name="someConnectEndAction">接続終了時の処理</param>
    private void ConnectCrd1250(Action someConnectEndAction)
    {
        //通信受付
        ConnectAcceptance<NodeDataCrd1250>(ConnectionCode.crd1250, Success =>
        {
            //お気に入りに設定ボタンを操作不可
            btnFavoriteChange.interactable = false;

            //接続終了時の処理
            someConnectEndAction();
        });
    }
    #endregion ConnectionAcceptance

    //---------- Local method
    /// <summary>
    /// ユーザーカードデータ更新
    /// </summary>
    /// <param name="someLstUserCardData">NW通信APIより受け取ったデータ</param>
    private void UpdateUserCardData(System.Collections.Generic.List<UserCardData> someLstUserCardData)
    {
        // The shared UserData card list is replaced as a whole by the server's list, so anything
        // else reading Usercarddata sees the new entries afterwards.
        SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Clear();

        foreach (var data in someLstUserCardData)
        {
            // Each server record becomes a new CardStatus built from card_id, card_lv, index,
            // premium, num and favorite. SetIsDeckUse runs only after the loop because it is given
            // the complete list together with the deck data.
            SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Add(
                new CardStatus(data.card_id, data.card_lv, data.index, data.premium, data.num, data.favorite));
        }

        //デッキ使用フラグ設定
        CardStatus.SetIsDeckUse(SingletonMonoBehaviour<UserData>.Instance.Usercarddata, SingletonMonoBehaviour<UserData>.Instance.Userdeckdata);
    }

    /// <summary>
    /// 強化価格取得処理
    /// </summary>
    /// <returns>強化価格</returns>
    private int GetReinforcePrice()
    {
		// Price = 2000 × lv × rarity rate. Example: ウルトラレア (rare 4) at lv 2 gives 2000 × 2 × 16 =
		// 64000. rare must be 1 to 4 for the table lookup.
		return reinforceBaseCost * cardStatus.lv * rarityRateList[cardStatus.rare - 1];
    }

    /// <summary>
    /// クラフト価格取得処理
    /// </summary>
    /// <returns>クラフト価格</returns>
    private int GetCraftPrice()
    {
		// The craft cost depends on rarity alone: rare 1 to 4 maps to 1, 200, 800 and 4000.
		return craftCostList[cardStatus.rare - 1];
    }

    /// <summary>
    /// 次のレベルに必要なカードの枚数を返す
    /// </summary>
    /// <returns></returns>
    private int GetReinforceRequiredCount()
    {
		// The outer index is the rarity and the inner one the level, both 1-based in CardStatus.
		// Example: rare 1 at lv 2 needs 30; lv 3 returns 1 for every rarity, which SettingGauge
		// relies on at max level.
		return reinforceRequiredCountList[cardStatus.rare - 1][cardStatus.lv - 1];
    }

    /// <summary>
    /// 現在のレベルまでに消費したカードの枚数を返す
    /// </summary>
    /// <returns></returns>
    private int GetNumberConsumedForTheCurrentLevel()
    {
		//強化で消費する枚数は必要枚数-1なので-1して加算する
		int consumedCount = 0;
		// The loop sums the entries for every level below the current one, each reduced by 1 as
		// the note above explains.
		for ( int i = 0; i < ( cardStatus.lv-1 ); i++ )
		{
			// Example: rare 1 at lv 3 adds (20 - 1) + (30 - 1) = 48.
			consumedCount += reinforceRequiredCountList[cardStatus.rare - 1][i] - 1;
		}
		// At lv 1 the loop does not run and 0 is returned.
		return consumedCount;
    }

    /// <summary>
    /// 強化・クラフトを返す
    /// </summary>
    /// <returns>false:所持していない true:所持している</returns>
    bool GetReinforceOrCraft()
    {
        // This ownership test drives both the card grayout and the hidden story texts; only num 0
        // counts as not owned.
        return(cardStatus.num == 0) ? false : true;
    }

    /// <summary>
    /// 職業タイプ名取得
    /// </summary>
    /// <returns></returns>
    string GetJobTypeName()
    {
        //職名を取得
        string JobTypeName = string.Empty;
        // Maps JOB_TYPE to its display name. An unmatched value only logs, and the empty initial
        // string is returned, so the job text shows blank.
        switch (cardStatus.jobType)
        {
            case JOB_TYPE.COMMON: JobTypeName = "共通"; break;
            case JOB_TYPE.FIGHTER: JobTypeName = "ファイター"; break;
            case JOB_TYPE.NINJA: JobTypeName = "ニンジャ"; break;
            case JOB_TYPE.ELF: JobTypeName = "エルフ"; break;
            case JOB_TYPE.PRIEST: JobTypeName = "プリースト"; break;

            default: Debug.Log(StringExtensions.Yellow("CardDetailModal : GetJobTypeName : Switch Case Not Found!!")); break;
        }
        return JobTypeName;
    }

    /// <summary>
    /// レアリティタイプ名取得
    /// </summary>
    /// <returns></returns>
    string GetRarityTypeName()
    {
        //レアリティ名を取得
        string RarityTypeName = string.Empty;
        // rare values 1 to 4 map to the four rarity names in the same order as the cost and rate
        // tables; any other value logs and returns an empty string.
        switch (cardStatus.rare)
        {
            case 1: RarityTypeName = "ノーマル"; break;
            case 2: RarityTypeName = "レア"; break;
            case 3: RarityTypeName = "スーパーレア"; break;
            case 4: RarityTypeName = "ウルトラレア"; break;

            default: Debug.Log(StringExtensions.Yellow("CardDetailModal : GetRarityTypeName : Switch Case Not Found!!")); break;
        }
        return RarityTypeName;
    }

    /// <summary>
    /// カード一覧へ遷移する
    /// </summary>
    private void GotoCardCollection()
    {
        //カード管理シーンに遷移
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.CARDMANEGEMENT, true);
    }

    /// <summary>
    /// ButtonType
    /// </summary>
    public enum ButtonType
    {
        /// <summary>
        /// None is -1, so Close starts the implicit numbering at 0.
        /// </summary>
        None = -1,              //初期値

        /// <summary>
        /// Close, OpenSell, OpenLevelup and OpenCraft are raised only through the outside callback
        /// registered in Init; ButtonEventAcceptance has no entry for them.
        /// </summary>
        Close,                  //閉じる

        LockTypeChange,         //鍵のタイプ切り替え

        ZoomCardOpen,           //カードズーム開く
        ZoomCardClose,          //カードズーム閉じる

        ViewModeChange,         //画面タイプ切り替え

        OpenSell,               //売却
        OpenLevelup,            //レベルアップ
        OpenCraft,              //クラフト

        /// <summary>
        /// SettingModalLayout explicitly activates this button only when viewing one's own profile;
        /// in other cases its active state is left as set in the scene.
        /// </summary>
        GotoCardCollection,     //カード一覧へ遷移するボタン[プロフィールからの遷移時専用]
        /// <summary>
        /// The favorite button is hidden in profile mode. When opened from the collection, it is
        /// shown only after the profile fetch succeeds, and disabled if this card is already the
        /// favorite.
        /// </summary>
        FavoriteChange,         //お気に入り変更ボタン
    }
}
