/*
 * Runs a card collection screen: it builds a paged list of the player's cards, filtered by job
 * type and, in craft mode, extended with craftable cards the player does not own, and shows twelve
 * cards per page across three sliding page containers. Button presses and popup callbacks go
 * through ButtonEventAcceptance and SettingAcceptance, which dispatch through dictionaries and use
 * flagBtnEventRun to drop new button events until the running one clears it. Data changes follow a
 * fixed order: refresh userCardData, rebuild usedCardData and the page numbers with DataSetup,
 * then redraw with CreateCardObjectAll. Open popups are tracked by PopupType in createModalList
 * through ModalControl, and sales go out as a crd1230 request whose reply replaces the stored user
 * cards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene root for the card list; SceneStart does not finish until the first Common display has been
/// set up and flagDisplaySetup is true.
/// </summary>
public class CardCollectionSceneManager : SceneRoot
{
    /// <summary>
    /// Keys of the dispatch table in ButtonEventAcceptance; the prefix names the screen or popup
    /// the button belongs to, and None is -1 so the first real member is 0.
    /// </summary>
    private enum ButtonType
    {
        None = -1,

        Common_Back,
        Common_OpenSort,
        Common_CardSelect,
        Common_ViewTypeChange,
        Common_ViewSlide,
        Common_OpenBulkSellConfirm,
        Common_ViewModeChange,

        Sort_Filter,
        Sort_State,
        Sort_Order,
        Sort_Close,
        Sort_Reset,
        Sort_Decision,

        Detail_OpenSellConfirm,
        Detail_OpenLevelupConfirm,
        Detail_OpenCraftConfirm,

        BulkSellConfirm_Close,
        BulkSellConfirm_Cancel,
        BulkSellConfirm_Ok,

        SellComplete_Ok,
    }

    /// <summary>
    /// The enum value is used directly as an index into displayObjectList by DisplayControlBase, so
    /// Common (0) must be the first element of that list.
    /// </summary>
    private enum DisplayType
    {
        None = -1,

        Common,
    }

    /// <summary>
    /// Keys createModalList; the matching popupObjectList element is found by the fixed switch in
    /// GetPopupListNumber, not by the enum value.
    /// </summary>
    private enum PopupType
    {
        None = -1,

        Sort,
        Detail,
        Control,
        SellConfirm,
        BulkSellConfirm,
        SellComplete,
    }

    /// <summary>
    /// Sent by the slide buttons as the first button parameter; only Left and Right are sent in
    /// this class.
    /// </summary>
    private enum Direction
    {
        None = -1,

        Left,
        Top,
        Right,
        Bottom,
    }

    /// <summary>
    /// The value indexes btnViewTypeChange in ViewTypeChangeButtonSetting, so All through Common
    /// map to list elements 0 to 5; each value other than All keeps the cards of one JOB_TYPE in
    /// GetExtractionAfterData.
    /// </summary>
    private enum ViewType
    {
        None = -1,

        All,
        Fighter,
        Ninjya,
        Elf,
        Priest,
        Common,
    }

    private enum LockType
    {
        None = -1,

        Unlock,
        Lock,
    }

    /// <summary>
    /// Normal lists only owned cards; Craft also adds unowned craftable cards in GetBaseCardData.
    /// Starts as None until the first DisplaySettingCommon sets Normal.
    /// </summary>
    private enum Mode
    {
        None = -1,

        Normal,
        Craft,
    }

    /// <summary>自身を監理するオブジェクトのリスト</summary>
    [SerializeField]
    private List<GameObject> displayObjectList;
    /// <summary>可視化するポップアップオブジェクトのリスト</summary>
    [SerializeField]
    private List<GameObject> popupObjectList;
    /// <summary>生成しているモーダルオブジェクトのリスト</summary>
    private Dictionary<PopupType, GameObject> createModalList = new Dictionary<PopupType, GameObject>();

    /// <summary>
    /// Shown or hidden by DisplaySettingAbridgedEdition and initialised in SceneStart with the
    /// header node data.
    /// </summary>
    [SerializeField]
    private GameObject headerObject;
    [SerializeField]
    private Button btnBack;
    [SerializeField]
    private Button btnSort;
    /// <summary>
    /// Six buttons in ViewType order; the code reads elements 0 to 5 directly, so the list needs at
    /// least six entries.
    /// </summary>
    [SerializeField]
    private List<Button> btnViewTypeChange;
    /// <summary>
    /// Hidden on the first page by UpdateSlideBtnActive.
    /// </summary>
    [SerializeField]
    private Button btnLeftSlide;
    /// <summary>
    /// Hidden on the last page by UpdateSlideBtnActive.
    /// </summary>
    [SerializeField]
    private Button btnRightSlide;
    [SerializeField]
    private Button btnBulkSell;
    [SerializeField]
    private Button btnViewModeChange;
    /// <summary>
    /// Shows the page as "current / total", both one-based.
    /// </summary>
    [SerializeField]
    private Text txtPageCount;

    /// <summary>
    /// Parent transform the three page containers are placed under.
    /// </summary>
    [SerializeField]
    private GameObject objCardViewParent = null;
    [SerializeField]
    private GameObject prefabCard = null;
    /// <summary>
    /// Page container prefab; it needs a CardCollectionCardParent component with press, release and
    /// drag events and a childList.
    /// </summary>
    [SerializeField]
    private GameObject prefabCardView = null;

    /// <summary>
    /// Converts mouse positions to world positions so drag distances can be measured.
    /// </summary>
    [SerializeField]
    private Camera uiCamera = null;
    /// <summary>
    /// Template copied into every newly created card object.
    /// </summary>
    [SerializeField]
    private GameObject cardImageUi = null;

    [SerializeField]
    private Image imgSceneBG = null;

    /// <summary>
    /// Indexed by card level minus one, so it needs one sprite per level up to cardLevelMax.
    /// </summary>
    [SerializeField]
    private List<Sprite> levelSprite = new List<Sprite>();
    /// <summary>
    /// Element 0 is used below the required material count, 1 at or above it, and 2 once the card
    /// is at max level.
    /// </summary>
    [SerializeField]
    private List<Sprite> gaugeSprite = new List<Sprite>();

    /// <summary>
    /// Duration of every container tween started by AnimationCardParent.
    /// </summary>
    [SerializeField]
    private float paramFlickAnimationTime;
    /// <summary>
    /// Easing used for the same container tweens.
    /// </summary>
    [SerializeField]
    private GoEaseType paramFlickAnimationType;
    /// <range>1f:300f</range>
    [Range(1, 300)]
    [SerializeField]
    private int paramFlickMargin;
    /// <range>0.1f:200f</range>
    [Range(0.1f, 200)]
    [SerializeField]
    private float paramDragSensitivity;

    /// <summary>
    /// Set on the first DisplaySettingCommon so the header button listeners are added only once.
    /// </summary>
    private bool flagInit = false;
    /// <summary>
    /// Busy lock: ButtonEventAcceptance sets it before running a handler, and each handler or popup
    /// setup clears it; while it is set, further button events are dropped.
    /// </summary>
    private bool flagBtnEventRun = false;
    /// <summary>
    /// Set when a drag turns (or tries to turn) a page; drag, release and click handling stay
    /// blocked until the next press clears it.
    /// </summary>
    private bool flagFlick = false;
    /// <summary>
    /// True while page tweens started by CardParentUpdate run; cleared from the tween completion
    /// callbacks.
    /// </summary>
    private bool flagCardParentAnim = false;
    /// <summary>
    /// Set by every processed drag step and cleared on press, so a click that ends a drag is not
    /// treated as a card selection.
    /// </summary>
    private bool flagSwipeActive = false;
    private bool flagAfterLockType = false;
    /// <summary>
    /// SceneStart waits on this flag; SettingAcceptance clears it and DisplaySettingAfter sets it.
    /// </summary>
    private bool flagDisplaySetup = false;

    private DisplayType nowDisplayType = DisplayType.Common;
    private ViewType nowViewType = ViewType.All;
    private Mode nowMode = Mode.None;

    /// <summary>
    /// Zero-based page shown in the centre container.
    /// </summary>
    private int nowPageNumber = 0;
    /// <summary>
    /// Zero-based last page, recomputed from usedCardData by SetPageNumber.
    /// </summary>
    private int maxPageNumber = 0;

    /// <summary>
    /// Pointer world position from the previous press or drag step; each drag step moves the
    /// containers by the change since then.
    /// </summary>
    private Vector3 nowTouchPos = new Vector3();

    /// <summary>
    /// After creation it always holds three containers, ordered left, centre, right;
    /// CardParentUpdate rotates the order when the page changes.
    /// </summary>
    private List<GameObject> cardParentObjectList = new List<GameObject>();
    private List<GameObject> cardObjectList = new List<GameObject>();

    /// <summary>
    /// List copy of the UserData card list, refreshed by GetUserCardData.
    /// </summary>
    private List<CardStatus> userCardData = new List<CardStatus>();
    /// <summary>
    /// Filtered and sorted cards the pages read from: page p holds entries p*12 to p*12+11.
    /// </summary>
    private List<CardStatus> usedCardData = new List<CardStatus>();
    /// <summary>
    /// Card the detail, sell and control popups act on.
    /// </summary>
    private CardStatus selectCardData = new CardStatus();
    /// <summary>
    /// Cards chosen for bulk sale; when it is empty, the crd1230 request sells selectCardData
    /// instead.
    /// </summary>
    private List<CardStatus> bulkSellCardData = new List<CardStatus>();
    /// <summary>
    /// Its pickup_card entries override the rarity-based craft cost in GetCraftPrice.
    /// </summary>
    private NodeDataCFT1110 nodedataCft1110 = new NodeDataCFT1110();

    /// <summary>
    /// Count sent for a single-card sale in the crd1230 request.
    /// </summary>
    private int sellCount = 0;
    /// <summary>
    /// Indexed by rarity minus one, for rarities 1 to 4.
    /// </summary>
    private readonly List<int> craftCostList = new List<int> { 1, 200, 800, 4000 };      // クラフトにおけるランク別のコスト
    /// <summary>
    /// Indexed by rarity minus one; for example rarity 3 multiplies by 4.
    /// </summary>
    private readonly List<int> rarityRateList = new List<int> { 1, 2, 4, 16 };           // 強化のベースポイントに乗算するランク別の重み付けの値
    /// <summary>
    /// Row is rarity minus one and column is level minus one; for example rarity 2 at level 1 needs
    /// 4 copies, and every row ends in 1 for level 3.
    /// </summary>
    private readonly List<List<int>> reinforceRequiredCountList = new List<List<int>>()  // レベルアップに必要な強化素材の数
    {
        new List<int>{ 20, 30, 1 },
        new List<int>{ 4, 5, 1 },
        new List<int>{ 3, 4, 1 },
        new List<int>{ 2, 3, 1 },
    };
    /// <summary>
    /// Local x of the centre slot; the left and right slots sit one 640-unit width to either side.
    /// </summary>
    private const float cardParentPosDefault = 0;
    private const float cardParentPosLeft = -1 * 640;
    private const float cardParentPosRight = 1 * 640;
    /// <summary>
    /// Cards per page.
    /// </summary>
    private const int cardViewMax = 12;
    private const int baseCost = 2000;              // 強化における消費ゴールドの計算に使用の基本値
    /// <summary>
    /// Also sets the highest level GetReinforceRequiredCount and levelSprite are indexed with.
    /// </summary>
    private const int cardLevelMax = 3;             // カードレベルの最大値
    private const int craftExceptionCardIdBorder = 90000; // クラフト時に除外するカードIDの境界値
    /// <summary>
    /// Set after the three page containers are first instantiated; later calls only hide and refill
    /// their children.
    /// </summary>
    private bool flagCardParentCreate = false;

    /// <summary>
    /// ユーザーのカードデータを取得する関数
    /// </summary>
    private void GetUserCardData()
    {
        // A new list is made so later changes to userCardData do not change the UserData list
        // itself.
        userCardData.Clear();
        userCardData = new List<CardStatus>(SingletonMonoBehaviour<UserData>.Instance.Usercarddata);
    }

    /// <summary>
    /// 使用するカードデータを保存する関数
    /// </summary>
    private void SetUsedCardData(List<CardStatus> someCardStatus)
    {
        usedCardData.Clear();
        // Stores a new list built from the argument, so later changes to the argument list do not
        // reach usedCardData.
        usedCardData = new List<CardStatus>(someCardStatus);
    }

    /// <summary>
    /// 生成数を返す関数
    /// </summary>
    /// <parameter>somePageNum:調べたいページ番号</parameter>
    private int GetCreateCount(int somePageNum = -2)
    {
        // The default -2 means the current page; any other value outside 0 to maxPageNumber yields
        // 0, which lets CreateCardObjectAll ask for the pages before the first and after the last
        // and get empty containers.
        int nowPage = 0;

        if (somePageNum == -2)
        {
            nowPage = nowPageNumber;
        }
        else if (somePageNum > maxPageNumber || somePageNum < 0)
        {
            return 0;
        }
        else
        {
            nowPage = somePageNum;
        }

        // Cards left from this page onward, capped at one page; with 30 cards page 0 gives 30
        // capped to 12 and page 2 gives 30 - 24 = 6.
        int createCount = usedCardData.Count - (nowPage * cardViewMax);

        if (createCount > cardViewMax)
        {
            createCount = cardViewMax;
        }

        return createCount;
    }

    /// <summary>
    /// 選択中のカードのカードデータを取得する
    /// </summary>
    /// <parameter>someCardStatusIndex:選択中カードのindex</parameter>
    private void AddSelectCardData(int someCardStatusIndex)
    {
        selectCardData = new CardStatus();

        // Matches by the card's index field, not by list position; selectCardData becomes null
        // when no entry has that index.
        selectCardData = usedCardData.Find(data => data.index == someCardStatusIndex);
    }

    /// <summary>
    /// 土台になるカードデータを取得する関数
    /// </summary>
    private List<CardStatus> GetBaseCardData()
    {
        // Refreshes userCardData first, so each rebuild starts from the current UserData list.
        GetUserCardData();

        List<CardStatus> baseCardData = new List<CardStatus>(userCardData);

        // クラフトモードの場合、ユーザーデータに存在しないカードを手持ちカードリストの末尾に追加する
        if (nowMode == Mode.Craft)
        {
            // For each card definition, a linear search checks whether the player already owns a
            // card with that id.
            foreach (var cardStatus in CardStatus.CardStatusDic)
            {
                CardStatus temp = baseCardData.Find(data => data.cardId == cardStatus.Key);
                // 手持ちカードが存在しないカードの場合、レベル1・所持数0として末尾に追加する
                if (temp == null)
                {
                    // 特定の条件を満たしていない場合は除外する
                    if (cardStatus.Value.card_id >= craftExceptionCardIdBorder || cardStatus.Value.craft == 0)
                    {
                        continue;
                    }
                    // The constructor order matches UpdateUserCardData (id, level, index, premium,
                    // count, favorite), so the entry has index 0 and count 0; CreateCardObject
                    // shows count-0 cards locked.
                    baseCardData.Add(new CardStatus(cardStatus.Value.card_id, 1, 0, 0, 0, 0));
                }
            }
        }

        return baseCardData;
    }

    /// <summary>
    /// 抽出処理を行う関数
    /// </summary>
    /// <parameter>someCardStatus:カードデータのリスト</parameter>
    private List<CardStatus> GetExtractionAfterData(List<CardStatus> someCardStatus)
    {
        List<CardStatus> returnData = new List<CardStatus>();

        // All returns the same list instance it was given; the other cases build new lists; any
        // other value, such as None, returns an empty list.
        switch (nowViewType)
        {
            case ViewType.All:
                returnData = someCardStatus;
                break;
            case ViewType.Fighter:
                returnData = someCardStatus.FindAll(find => find.jobType == JOB_TYPE.FIGHTER);
                break;
            case ViewType.Ninjya:
                returnData = someCardStatus.FindAll(find => find.jobType == JOB_TYPE.NINJA);
                break;
            case ViewType.Elf:
                returnData = someCardStatus.FindAll(find => find.jobType == JOB_TYPE.ELF);
                break;
            case ViewType.Priest:
                returnData = someCardStatus.FindAll(find => find.jobType == JOB_TYPE.PRIEST);
                break;
            case ViewType.Common:
                returnData = someCardStatus.FindAll(find => find.jobType == JOB_TYPE.COMMON);
                break;
        }

        return returnData;
    }

    /// <summary>
    /// ソート処理を行う関数
    /// </summary>
    /// <parameter>someCardStatus:カードデータのリスト</parameter>
    private List<CardStatus> GetSieveAfterData(List<CardStatus> someCardStatus)
    {
        // Returns the list as given, so this stage leaves the data unchanged.
        return someCardStatus;
    }

    /// <summary>
    /// 生成するためのカードデータの抽出、使用カードリストの作成などを行う関数
    /// </summary>
    private void DataSetup(ViewType someViewType, int someNowPageNum = 0, bool someLockTypeChange = false)
    {
        // 固定のロック状態変更時はデータを残すようにする
        if (someLockTypeChange == false)
        {
            // Callers refreshing after a popup action pass true so selectCardData still refers to
            // the card being worked on.
            selectCardData = new CardStatus();
        }

        // Must run before extraction, because it stores nowViewType, which GetExtractionAfterData
        // reads.
        ViewTypeChangeButtonSetting(someViewType);
        // Order of the pipeline: current base data, then SortManager.Sort, then the job filter,
        // then the pass-through stage, then stored as usedCardData.
        SetUsedCardData(GetSieveAfterData(GetExtractionAfterData(SortManager.Sort(GetBaseCardData()))));
        // The requested page is clamped to the new last page before the page text and slide
        // buttons are updated.
        SetPageNumber(someNowPageNum);
        UpdatePageNumber();
        UpdateSlideBtnActive();
    }

    /// <summary>
    /// 現在のページ番号をセットする関数
    /// </summary>
    /// <parameter>somePointing:ページクリック時に被らない値</parameter>
    private void SetPageNumber(int somePointing = 0)
    {
        // Integer division: 25 cards give 24 / 12 = 2 (pages 0 to 2), 24 cards give 23 / 12 = 1,
        // and 0 cards give -1 / 12 = 0 because C# truncates toward zero.
        maxPageNumber = (usedCardData.Count -1) / cardViewMax;
        // Only the upper bound is clamped; a request for page 5 with a last page of 2 gives page
        // 2.
        nowPageNumber = somePointing >= maxPageNumber ? maxPageNumber : somePointing;
    }

    /// <summary>
    /// ユーザーのカードデータを更新する処理
    /// </summary>
    /// <parameter>someLstUserCardData:ユーザーカードデータのリスト</parameter>
    private void UpdateUserCardData(List<UserCardData> someLstUserCardData)
    {
        // Rebuilds the UserData card list from the server rows, replacing every previous entry.
        SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Clear();
        foreach(var cardData in someLstUserCardData)
        {
            SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Add(
                new CardStatus(cardData.card_id, cardData.card_lv, cardData.index, cardData.premium, cardData.num, cardData.favorite));
        }

        // Recomputes each card's deck-use flag against the deck data; BulkSellPopupViewCreate
        // relies on isDeckUse.
        CardStatus.SetIsDeckUse(
            SingletonMonoBehaviour<UserData>.Instance.Usercarddata,
            SingletonMonoBehaviour<UserData>.Instance.Userdeckdata);
    }

    /// <summary>
    /// 強化に使用できる素材データを取得する
    /// </summary>
    private List<CardStatus> GetReinforceMaterialData(CardStatus someCardStatus)
    {
        // Materials are other copies with the same card id; the index check leaves the card itself
        // out.
        return new List<CardStatus>(userCardData.FindAll(data => data.cardId == someCardStatus.cardId && data.index != someCardStatus.index));
    }

    /// <summary>
    /// 強化に必要なポイント
    /// </summary>
    private int GetReinforcePrice(CardStatus someCardStatus)
    {
        // For example a level 1 card of rarity 3 costs 2000 * 2 * 4 = 16000; rarity must be 1 to 4
        // for the list lookup.
        return baseCost * (someCardStatus.lv + 1) * rarityRateList[someCardStatus.rare - 1];
    }

    /// <summary>
    /// クラフトに必要なポイント
    /// </summary>
    private int GetCraftPrice(CardStatus someCardStatus)
    {
        var craftPoint = 0;

        // The cost is looked up for selectCardData: a pickup_card entry with its card id supplies
        // the point value directly.
        if (nodedataCft1110.pickup_card.Find(data => data.card_id == selectCardData.cardId) != null)
        {
            craftPoint = nodedataCft1110.pickup_card.Find(data => data.card_id == selectCardData.cardId).point;
        }
        else
        {
            // Otherwise the rarity picks the cost, for example rarity 3 gives 800; any other
            // rarity leaves 0 and logs a warning.
            switch (selectCardData.rare)
            {
                case 1: { craftPoint = craftCostList[0]; } break;
                case 2: { craftPoint = craftCostList[1]; } break;
                case 3: { craftPoint = craftCostList[2]; } break;
                case 4: { craftPoint = craftCostList[3]; } break;

                default:
                    {
                        Debug.LogWarning("CardCollectionSceneManager ： RequestDataSetting : Craft ： Switch Case Not Found!!");
                    }
                    break;
            }
        }

        return craftPoint;
    }

    /// <summary>
    /// 強化に必要な素材の数を返す関数
    /// </summary>
    /// <parameter>someCardStatus : 調べたいカードデータ</parameter>
    private int GetReinforceRequiredCount(CardStatus someCardStatus)
    {
        // For example rarity 1 at level 2 gives 30 and rarity 4 at level 3 gives 1; rarity must be
        // 1 to 4 and level 1 to 3.
        return reinforceRequiredCountList[someCardStatus.rare - 1][someCardStatus.lv - 1];
    }

    /// <summary>
    /// シーン開始時に走る関数
    /// </summary>
    public override IEnumerator SceneStart()
    {
        // Initialises the shared footer with the Synthesis button and stops its buttons for this
        // scene.
        SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>()
            .Init(FooterVer2.ButtonType.Synthesis);
        SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().flagFooterButtonStop = true;

        // Loads the user's cards before the first display is built.
        GetUserCardData();
        // Makes every view-type button usable; DataSetup then disables the one for the current
        // view.
        ViewTypeChangeButtonReset();
        // Builds the card list, registers listeners on the first pass and ends by setting
        // flagDisplaySetup through DisplaySettingAfter.
        SettingAcceptance(DisplayType.Common);

        headerObject.GetComponent<Header>().Initalize(
            SingletonMonoBehaviour<UserData>.Instance.Nodehead, "カード");
        imgSceneBG.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", "common_bg_01");

        // Yields a frame at a time until the display setup chain has set flagDisplaySetup.
        while (!flagDisplaySetup)
        {
            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// シーン終了時に走る関数
    /// </summary>
    public override IEnumerator SceneEnd()
    {
        // No cleanup is done; the scene end finishes after one frame.
        yield return null;
    }

    /// <summary>
    /// 受付変数の値によって処理を分岐するための関数
    /// </summary>
    private void SettingAcceptance(
        DisplayType someDisplayType = DisplayType.None,
        PopupType somePopupType = PopupType.None,
        object[] someParam = null)
    {
        // Exactly one of the display type and the popup type must be given; none or both logs a
        // message and does nothing.
        if (someDisplayType == DisplayType.None && somePopupType == PopupType.None ||
            someDisplayType != DisplayType.None && somePopupType != PopupType.None)
        {
            Debug.Log("CardCollectionSceneManager ： SettingAcceptance ： Argument is invalid!!".Yellow());
            return;
        }

        if (someDisplayType != DisplayType.None)
        {
            // The dispatch table is rebuilt on every call; Common is its only entry.
            Dictionary<DisplayType, Action> switchList = new Dictionary<DisplayType, Action>
            {
                { DisplayType.Common, () => DisplaySettingCommon() },
            };

            if (switchList.ContainsKey(someDisplayType))
            {
                // The flag is cleared before the setup runs so SceneStart keeps waiting until
                // DisplaySettingAfter sets it, and nowDisplayType is stored first because
                // DisplaySettingAfter reads it.
                flagDisplaySetup = false;
                nowDisplayType = someDisplayType;
                switchList[nowDisplayType]();
                Debug.Log("CardCollectionSceneManager ： SettingAcceptance ： " + someDisplayType);
            }
            else
            { Debug.LogWarning("CardCollectionSceneManager ： SettingAcceptance ： " + someDisplayType + " ： Dictionary Key Not Found!!"); }
        }
        else
        {
            // Only the Control entry reads someParam: element 0 is the craft flag and element 1
            // the reopen flag, both cast to bool, so that popup must be opened with a two-element
            // array.
            Dictionary<PopupType, Action> switchList = new Dictionary<PopupType, Action>
            {
                { PopupType.Sort, () => PopupSettingSort() },
                { PopupType.Detail, () => PopupSettingDetail() },
                { PopupType.Control, () => PopupSettingControl((bool)someParam[0], (bool)someParam[1]) },
                { PopupType.SellConfirm, () => PopupSettingSellConfirm() },
                { PopupType.BulkSellConfirm, () => PopupSettingBulkSellConfirm() },
                { PopupType.SellComplete, () => PopupSettingSellCompleta() },

            };

            if (switchList.ContainsKey(somePopupType))
            {
                switchList[somePopupType]();
                Debug.Log("CardCollectionSceneManager ： SettingAcceptance ： " + somePopupType);
            }
            else
            { Debug.LogWarning("CardCollectionSceneManager ： SettingAcceptance ： " + somePopupType + " ： Dictionary Key Not Found!!"); }
        }
    }

    /// <summary>
    /// 各画面にて共通の戻るボタンのイベントを登録する
    /// </summary>
    /// <parameter>someDisplayType:戻った時に表示したい画面</parameter>
    private void CommonSettingBackButton(DisplayType someDisplayType)
    {
        // Existing listeners are removed first so repeated setups do not stack back handlers.
        btnBack.onClick.RemoveAllListeners();
        // The display type is captured for the click; DisplayType.None makes CommonButtonEventBack
        // leave for the main scene.
        btnBack.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_Back, new object[] { someDisplayType }));
    }

    /// <summary>
    /// Rebinds the back button, changes each object's active state only where it differs from the
    /// request, then runs the screen-specific setup action.
    /// </summary>
    private void DisplaySettingAbridgedEdition(
        DisplayType someBackBtnDisplayType, bool someBackBtnActive, bool someSortBtnActive, bool someSceneTitleActive,
        bool someHeaderActive, bool someFooterActive, Action someSettingAction)
    {
        CommonSettingBackButton(someBackBtnDisplayType);

        if (btnBack.gameObject.activeSelf != someBackBtnActive) { btnBack.gameObject.SetActive(someBackBtnActive); }
        if (btnSort.gameObject.activeSelf != someSortBtnActive) { btnSort.gameObject.SetActive(someSortBtnActive); }
        if (headerObject.activeSelf != someHeaderActive) { headerObject.SetActive(someHeaderActive); }
        if (SingletonMonoBehaviour<SceneController>.Instance.Footer.activeSelf != someFooterActive) { SingletonMonoBehaviour<SceneController>.Instance.Footer.SetActive(someFooterActive); }
        someSettingAction();
    }

    /// <summary>
    /// 表示設定後に走る関数
    /// </summary>
    private void DisplaySettingAfter()
    {
        // Marks the display as ready and releases the button lock once the screen is shown.
        Action endAction = () => // 表示切り替え後に走る処理を厳選
        {
            flagDisplaySetup = true;
            flagBtnEventRun = false;
        };

        // With a real display type, DisplayControlBase activates the displayObjectList element for
        // nowDisplayType before running endAction.
        DisplayControlBase(nowDisplayType, null, endAction);
    }

    /// <summary>
    /// カードリスト画面の表示設定に使用する関数
    /// </summary>
    private void DisplaySettingCommon()
    {
        // The Common screen hides the back button but binds it to DisplayType.None, and shows the
        // sort button, header and footer.
        DisplaySettingAbridgedEdition(DisplayType.None, false, true, true, true, true, new Action(() =>
        {
            // Listeners are added only on the first setup; repeated AddListener calls would
            // otherwise fire each handler several times per click.
            if (flagInit == false)
            {
                flagInit = true;

                // ソートボタンのイベントの登録
                btnSort.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_OpenSort));

                // ビュータイプ切り替えボタンのイベント登録
                btnViewTypeChange[0].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_ViewTypeChange, new object[] { ViewType.All }));
                btnViewTypeChange[1].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_ViewTypeChange, new object[] { ViewType.Fighter }));
                btnViewTypeChange[2].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_ViewTypeChange, new object[] { ViewType.Ninjya }));
                btnViewTypeChange[3].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_ViewTypeChange, new object[] { ViewType.Elf }));
                btnViewTypeChange[4].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_ViewTypeChange, new object[] { ViewType.Priest }));
                btnViewTypeChange[5].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_ViewTypeChange, new object[] { ViewType.Common }));

                // ビュースライドボタンのイベントの登録
                btnLeftSlide.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_ViewSlide, new object[] { Direction.Left }));
                btnRightSlide.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_ViewSlide, new object[] { Direction.Right }));
                // まとめ売りボタンのイベント登録
                btnBulkSell.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_OpenBulkSellConfirm));
                // クラフトモードボタン？のイベント登録
                btnViewModeChange.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_ViewModeChange));

                // Only the first setup sets Normal mode; later setups keep whichever mode is
                // active.
                nowMode = Mode.Normal;
            }

            // Rebuilds with the current view and page while clearing the selection, redraws, then
            // finishes the display.
            DataSetup(nowViewType, nowPageNumber, false);
            CreateCardObjectAll();
            DisplaySettingAfter();
        }));
    }

    /// <summary>
    /// ソートポップアップの設定する関数
    /// </summary>
    private void PopupSettingSort()
    {
        // The modal is opened first so GetModalScript can find it in createModalList.
        ModalControl(true, PopupType.Sort);
        SortModal modalScript = GetModalScript<SortModal>(PopupType.Sort);
        // The sort modal gets freshly built base data; when it closes, a sort result is applied
        // through Sort only if the modal reports that sorting ran, then the modal is closed.
        modalScript.Init(GetBaseCardData(), () =>
        {
            if (modalScript.GetSortRunFlag())
            {
                Sort(modalScript.GetSortAfterCardDataList());
            }
            ModalControl(false, PopupType.Sort);
            flagBtnEventRun = false;
        });
        // The lock is released at once so other buttons keep working while the sort modal is open.
        flagBtnEventRun = false;
    }

    /// <summary>
    /// カード詳細ポップアップの設定する関数
    /// </summary>
    private void PopupSettingDetail()
    {
        ModalControl(true, PopupType.Detail);
        CardDetailModal detailModalScript = GetModalScript<CardDetailModal>(PopupType.Detail);
        // Each button of the detail modal refreshes the card data with someLockTypeChange true, so
        // the current selection survives the rebuild.
        detailModalScript.Init(selectCardData, (buttontype, cardStatus) =>
        {
            switch (buttontype)
            {
                case CardDetailModal.ButtonType.Close:
                    {
                        // カード一覧を更新する為に再度ユーザーデータを取得
                        GetUserCardData();
                        DataSetup(nowViewType, nowPageNumber, true);
                        CreateCardObjectAll();
                        ModalControl(false, PopupType.Detail);
                    }
                    break;
                case CardDetailModal.ButtonType.OpenSell:
                    {
                        GetUserCardData();
                        // For a sale, the card returned by the modal replaces the selection before
                        // the list is rebuilt.
                        selectCardData = cardStatus;
                        DataSetup(nowViewType, nowPageNumber, true);
                        CreateCardObjectAll();
                        // Goes through the busy check again; it passes because PopupSettingDetail
                        // already released the lock, and the detail modal is closed inside the
                        // handler.
                        ButtonEventAcceptance(ButtonType.Detail_OpenSellConfirm);
                    }
                    break;
                case CardDetailModal.ButtonType.OpenLevelup:
                    {
                        GetUserCardData();
                        DataSetup(nowViewType, nowPageNumber, true);
                        CreateCardObjectAll();
                        ButtonEventAcceptance(ButtonType.Detail_OpenLevelupConfirm);
                    }
                    break;
                case CardDetailModal.ButtonType.OpenCraft:
                    {
                        GetUserCardData();
                        DataSetup(nowViewType, nowPageNumber, true);
                        CreateCardObjectAll();
                        ButtonEventAcceptance(ButtonType.Detail_OpenCraftConfirm);
                    }
                    break;
                default:
                    {
                        Debug.LogWarning("CardCollectionSceneManager ： PopupSettingDetail : eventNumber： Switch Case Not Found!!");
                    }
                    break;
            }
        }, false, true);
        flagBtnEventRun = false;
    }

    /// <summary>
    /// カード制御ポップアップの設定する関数
    /// </summary>
    private void PopupSettingControl(bool someCraft = false, bool someReopen = false)
    {
        ModalControl(true, PopupType.Control);
        CardVarietyModal controlModalScript = GetModalScript<CardVarietyModal>(PopupType.Control);
        // The second argument is the negation of someCraft: true when opened for level-up, false
        // when opened for crafting.
        controlModalScript.Init(
            selectCardData,
            !someCraft,
            () =>
            {
                // クラフトを行った場合はユーザーのカードリストを更新する
                GetUserCardData();
                // Refreshes the list while keeping the selection, then closes the control modal.
                DataSetup(nowViewType, nowPageNumber, true);
                CreateCardObjectAll();
                ModalControl(false, PopupType.Control);
            });
        flagBtnEventRun = false;
    }

    /// <summary>
    /// カード売却確認処理の設定する関数
    /// </summary>
    private void PopupSettingSellConfirm()
    {
        ModalControl(true, PopupType.SellConfirm);
        CardSellModal sellModalScript = GetModalScript<CardSellModal>(PopupType.SellConfirm);
        // When the sell modal finishes, the card data is fetched again and redrawn before the
        // modal closes.
        sellModalScript.Init(selectCardData, () =>
        {
            // カードリストを更新する為に再度ユーザーデータを取得
            GetUserCardData();
            DataSetup(nowViewType, nowPageNumber, true);
            CreateCardObjectAll();
            ModalControl(false, PopupType.SellConfirm);
        });
        flagBtnEventRun = false;
    }

    /// <summary>
    /// まとめて売却ポップアップの設定する関数
    /// </summary>
    private void PopupSettingBulkSellConfirm()
    {
        ModalControl(true, PopupType.BulkSellConfirm);
        // The listeners below send the bulk-sell buttons back through ButtonEventAcceptance, so
        // they obey the busy lock.
        CardCollectionBulkSellConfirmPopup sellModalScript = GetModalScript<CardCollectionBulkSellConfirmPopup>(PopupType.BulkSellConfirm);

        // イベント登録
        sellModalScript.btnClose.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.BulkSellConfirm_Close));
        sellModalScript.btnCancel.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.BulkSellConfirm_Cancel));
        sellModalScript.btnOk.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.BulkSellConfirm_Ok));

        // ポップアップの内容物を生成する処理
        BulkSellPopupViewCreate();

        flagBtnEventRun = false;
    }

    /// <summary>
    /// 売却完了ポップアップの設定する関数
    /// </summary>
    private void PopupSettingSellCompleta()
    {
        ModalControl(true, PopupType.SellComplete);
        // Opened from the crd1230 success callback; its OK button goes through the busy lock like
        // the others.
        CardCollectionSellCompletePopup sellModalScript = GetModalScript<CardCollectionSellCompletePopup>(PopupType.SellComplete);

        // イベント登録
        sellModalScript.btnOk.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.SellComplete_Ok));

        // Releases the lock that has been held since the bulk or single sale OK button was
        // pressed.
        flagBtnEventRun = false;
    }

    /// <summary>
    /// ボタンイベントを受付するための関数
    /// </summary>
    private void ButtonEventAcceptance(ButtonType someType, object[] someParams = null)
    {
        // The table is rebuilt on each call and captures someParams; each handler casts element 0
        // to its own type, so callers must pass a matching parameter array.
        Dictionary<ButtonType, Action> switchList = new Dictionary<ButtonType, Action>
        {
            { ButtonType.Common_Back, () => CommonButtonEventBack((DisplayType)someParams[0]) },
            { ButtonType.Common_OpenSort, () => CommonButtonEventOpenSort() },
            { ButtonType.Common_CardSelect, () => CommonButtonEventOpenDetail((CardStatus)someParams[0]) },
            { ButtonType.Common_ViewTypeChange, () => CommonButtonEventViewTypeChange((ViewType)someParams[0]) },
            { ButtonType.Common_ViewSlide, () => CommonButtonEventViewSlide((Direction)someParams[0]) },
            { ButtonType.Common_OpenBulkSellConfirm, () => CommonButtonEventOpenBulkSell() },
            { ButtonType.Common_ViewModeChange, () => CommonButtonEventViewModeChange() },

            { ButtonType.Sort_Filter, () => SortPopupButtonEventFilter((SortManager.Filter)(someParams[0])) }, 
            { ButtonType.Sort_State, () => SortPopupButtonEventState((SortManager.State)(someParams[0])) },
            { ButtonType.Sort_Order, () => SortPopupButtonEventOrder((SortManager.Order)(someParams[0])) },
            { ButtonType.Sort_Close, () => SortPopupButtonEventClose() },
            { ButtonType.Sort_Reset, () => SortPopupButtonEventReset() },
            { ButtonType.Sort_Decision, () => SortPopupButtonEventDecision() },

            { ButtonType.BulkSellConfirm_Close, () => BulkSellConfirmPopupButtonEventClose() },
            { ButtonType.BulkSellConfirm_Cancel, () => BulkSellConfirmPopupButtonEventCancel() },
            { ButtonType.BulkSellConfirm_Ok, () => BulkSellConfirmPopupButtonEventOk() },

            { ButtonType.SellComplete_Ok, () => SellCompletePopupButtonEventOk() },

            { ButtonType.Detail_OpenSellConfirm, () => DetailPopupButtonEventOpenSellConfirm() },
            { ButtonType.Detail_OpenLevelupConfirm, () => DetailPopupButtonEventOpenLevelupConfirm() },
            { ButtonType.Detail_OpenCraftConfirm, () => DetailPopupButtonEventOpenCraftConfirm() },
        };

        if (switchList.ContainsKey(someType))
        {
            // While a handler holds the lock, any new button event is logged and dropped.
            if (flagBtnEventRun)
            {
                Debug.Log("CardCollectionSceneManager ： ButtonEventAcceptance ： flagBtnEventRun = ON : You can not run a new button event!!".Yellow());
                return;
            }

            // Set before the handler runs; each handler clears it directly or through the popup
            // setup it opens.
            flagBtnEventRun = true;
            switchList[someType]();
            Debug.Log("CardCollectionSceneManager ： ButtonEventAcceptance ： " + someType);
        }
        else
        { Debug.LogWarning("CardCollectionSceneManager ： ButtonEventAcceptance ： " + someType + " ： Dictionary Key Not Found!!"); }
    }

    /// <summary>
    /// 共通戻るボタンのイベント
    /// </summary>
    private void CommonButtonEventBack(DisplayType someDisplayType)
    {
        // None leaves for the main scene; any other type hides the current display and then shows
        // the requested one.
        if (someDisplayType == DisplayType.None)
        {
            GotoMainScene();
        }
        else
        {
            DisplayControlTransition(someDisplayType);
        }
    }

    /// <summary>
    /// 共通ソートボタンのイベント
    /// </summary>
    private void CommonButtonEventOpenSort()
    {
        // Opens the sort popup; the lock is released inside PopupSettingSort.
        SettingAcceptance(somePopupType: PopupType.Sort);
    }

    /// <summary>
    /// 共通カードボタンのイベント
    /// </summary>
    private void CommonButtonEventOpenDetail(CardStatus someCardStatus)
    {
        // The selection is stored first because PopupSettingDetail reads selectCardData.
        selectCardData = someCardStatus;
        SettingAcceptance(somePopupType: PopupType.Detail);
    }

    /// <summary>
    /// 共通ビューモード切り替えボタンのイベント
    /// </summary>
    private void CommonButtonEventViewTypeChange(ViewType someViewType)
    {
        // Choosing the view already shown only releases the lock without rebuilding.
        if (someViewType == nowViewType)
        {
            flagBtnEventRun = false;
            return;
        }

        // The page argument defaults to 0 and the selection is cleared, so a new view always
        // starts on its first page.
        DataSetup(someViewType);
        CreateCardObjectAll();
        flagBtnEventRun = false;
    }

    /// <summary>
    /// 共通ビュー移動ボタンのイベント
    /// </summary>
    private void CommonButtonEventViewSlide(Direction someDirection)
    {
        // The slide buttons only release the lock; pages change through dragging in
        // UnityEventDrag.
        flagBtnEventRun = false;
    }
    private void CommonButtonEventOpenBulkSell()
    {
        // Opens the bulk-sell confirmation, whose setup collects the cards to sell and releases
        // the lock.
        SettingAcceptance(somePopupType: PopupType.BulkSellConfirm);
    }

    private void CommonButtonEventViewModeChange()
    {
        // Toggles between Normal and Craft; from None it moves to Normal.
        nowMode = nowMode == Mode.Normal ? Mode.Craft : Mode.Normal;
        // Rebuilds from page 0 with the selection cleared, since craft mode adds or removes cards.
        DataSetup(nowViewType);
        CreateCardObjectAll();
        flagBtnEventRun = false;
    }

    private void SortPopupButtonEventFilter(SortManager.Filter someSortFilter)
    {
        // The setter returns true only when the filter changed; only then are the filter buttons
        // recoloured.
        if (SortManager.sortDetail.SetFilter(someSortFilter))
        {
            GetModalScript<CardCollectionSortPopup>(PopupType.Sort).SettingFilterButtonColorDataUsed(SortManager.sortDetail.GetFilter());
        }
        flagBtnEventRun = false;
    }
    private void SortPopupButtonEventState(SortManager.State someSortState)
    {
        // Same rule as the filter: state buttons are recoloured only when the state changed.
        if (SortManager.sortDetail.SetState(someSortState))
        {
            GetModalScript<CardCollectionSortPopup>(PopupType.Sort).SettingStateButtonColorDataUsed(SortManager.sortDetail.GetState());
        }
        flagBtnEventRun = false;
    }
    private void SortPopupButtonEventOrder(SortManager.Order someSortOrder)
    {
        // Same rule: order buttons are recoloured only when the order changed.
        if (SortManager.sortDetail.SetOrder(someSortOrder))
        {
            GetModalScript<CardCollectionSortPopup>(PopupType.Sort).SettingOrderButtonColorDataUsed(SortManager.sortDetail.GetOrder());
        }
        flagBtnEventRun = false;
    }
    private void SortPopupButtonEventClose()
    {
        // Closes without saving the keyword or rebuilding the list.
        ModalControl(false, PopupType.Sort);
        flagBtnEventRun = false;
    }
    private void SortPopupButtonEventReset()
    {
        // Resets the shared sort settings, then brings all three button groups and the keyword
        // field in line with them.
        SortManager.sortDetail.Reset();

        var modalScript = GetModalScript<CardCollectionSortPopup>(PopupType.Sort);
        modalScript.SettingFilterButtonColorDataUsed(SortManager.sortDetail.GetFilter());
        modalScript.SettingStateButtonColorDataUsed(SortManager.sortDetail.GetState());
        modalScript.SettingOrderButtonColorDataUsed(SortManager.sortDetail.GetOrder());
        modalScript.inputFieldForKeyword.text = string.Empty;

        flagBtnEventRun = false;
    }
    private void SortPopupButtonEventDecision()
    {
        // Saves the typed keyword into the shared sort settings; the card list is not rebuilt
        // here.
        SortManager.sortDetail.SetKeyword(
            GetModalScript<CardCollectionSortPopup>(PopupType.Sort).inputFieldForKeyword.text
        );

        ModalControl(false, PopupType.Sort);
        flagBtnEventRun = false;
    }

    private void DetailPopupButtonEventOpenSellConfirm()
    {
        // The detail modal is closed before the sell confirmation opens; the lock taken for this
        // event is released by PopupSettingSellConfirm.
        ModalControl(false, PopupType.Detail);
        SettingAcceptance(somePopupType: PopupType.SellConfirm);
    }
    private void DetailPopupButtonEventOpenLevelupConfirm()
    {
        ModalControl(false, PopupType.Detail);
        // The parameters mean craft false and reopen false, so the control popup opens in level-up
        // form.
        SettingAcceptance(somePopupType: PopupType.Control, someParam: new object[] { false, false });
    }
    private void DetailPopupButtonEventOpenCraftConfirm()
    {
        ModalControl(false, PopupType.Detail);
        // The parameters mean craft true and reopen false, so the control popup opens in craft
        // form.
        SettingAcceptance(somePopupType: PopupType.Control, someParam: new object[] { true, false });
    }

    private void BulkSellConfirmPopupButtonEventClose()
    {
        // Closes without selling; bulkSellCardData keeps the collected cards until it is rebuilt
        // or cleared.
        ModalControl(false, PopupType.BulkSellConfirm);
        flagBtnEventRun = false;
    }
    private void BulkSellConfirmPopupButtonEventCancel()
    {
        ModalControl(false, PopupType.BulkSellConfirm);
        flagBtnEventRun = false;
    }
    private void BulkSellConfirmPopupButtonEventOk()
    {
        // The lock stays held here; on success the sell-complete popup setup releases it, and the
        // bulk modal is closed as the request's end action.
        ConnectCRD1230(() => ModalControl(false, PopupType.BulkSellConfirm));
    }

    private void SellCompletePopupButtonEventOk()
    {
        ModalControl(false, PopupType.SellComplete);
        flagBtnEventRun = false;
    }

    /// <summary>
    /// カードをダウンしたときに走る関数
    /// </summary>
    private void UnityEventCardParentPressed()
    {
        // A press starts a new gesture: it records the start point and clears the flick and swipe
        // flags so the page can turn again.
        nowTouchPos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
        flagFlick = false;
        flagSwipeActive = false;
    }

    private void UnityEventCardPressed(CardCollectionCard someCardObject)
    {
        // Same reset as a press on the container, so a drag that starts on a card behaves like one
        // on the empty area.
        nowTouchPos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
        flagFlick = false;
        flagSwipeActive = false;
    }

    /// <summary>
    /// ドラッグ操作時に走る関数
    /// </summary>
    private void UnityEventDrag()
    {
        // Ignores drags once this gesture has turned a page or while a page tween runs.
        if (flagFlick || flagCardParentAnim)
        {
            return;
        }

        Vector3 worldPos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
        Vector3 nowDist = new Vector3(nowTouchPos.x, 0, 0);
        Vector3 afterDist = new Vector3(worldPos.x, 0, 0);

        // Only x is compared: the distance gives the size and the sign is restored below, so
        // moving from x 2.0 to x 1.5 gives -0.5.
        float dragX = Vector3.Distance(nowDist, afterDist);

        if (nowDist.x > afterDist.x)
        {
            dragX = -dragX;
        }

        foreach (var cardParentObject in cardParentObjectList)
        {
            // All three containers move by the same scaled amount, which keeps them one slot width
            // apart.
            cardParentObject.transform.localPosition += new Vector3(dragX * paramDragSensitivity, 0, 0);
        }

        // The centre container decides the turn: with a margin of 100, a position of -120 asks for
        // the next page and +120 for the previous one.
        if (cardParentObjectList[1].transform.localPosition.x < -1 * paramFlickMargin)
        {
            // フリック変数の値がマイナス時
            CardParentUpdate(true);
        }
        else if (cardParentObjectList[1].transform.localPosition.x > 1 * paramFlickMargin)
        {
            // フリック変数の値がプラス時
            CardParentUpdate(false);
        }

        // The reference point moves to the current position so each drag step adds only its own
        // change.
        nowTouchPos = worldPos;
        flagSwipeActive = true;
    }

    /// <summary>
    /// カードビューが離されたときに走る関数
    /// </summary>
    private void UnityEventCardParentRelease()
    {
        // When no page turn happened in this gesture, releasing snaps the three containers back to
        // their slots.
        if (flagFlick || flagCardParentAnim)
        {
            return;
        }

        AnimationCardParent(0, cardParentPosLeft);
        AnimationCardParent(1, cardParentPosDefault);
        AnimationCardParent(2, cardParentPosRight);
    }

    /// <summary>
    /// カードが離された際に走る関数
    /// </summary>
    private void UnityEventCardRelease()
    {
        // Same snap-back as releasing the container, for a release that ends on a card.
        if (flagFlick || flagCardParentAnim)
        {
            return;
        }

        AnimationCardParent(0, cardParentPosLeft);
        AnimationCardParent(1, cardParentPosDefault);
        AnimationCardParent(2, cardParentPosRight);
    }

    /// <summary>
    /// カードがクリックされた際に走る関数
    /// </summary>
    private void UnityEventClick(CardStatus someCardStatus)
    {
        if (flagFlick || flagCardParentAnim)
        {
            return;
        }

        // A click that ends a drag does not open the card's details.
        if (flagSwipeActive)
        {
            //　ドラッグのイベントが走っていれば処理を行わない
            return;
        }

        ButtonEventAcceptance(ButtonType.Common_CardSelect, new object[] { someCardStatus });
    }

    private void Sort(List<CardStatus> someSortAfterCardData)
    {
        // Applies a list already sorted by the sort modal: the job filter and the pass-through
        // stage run again, but the data is not fetched again and the view buttons are not touched.
        SetUsedCardData(GetSieveAfterData(GetExtractionAfterData(someSortAfterCardData)));
        // With no argument the page resets to 0.
        SetPageNumber();
        UpdatePageNumber();
        UpdateSlideBtnActive();

        CreateCardObjectAll();
    }

    private void CardParentUpdate(bool someFlg, System.Action someEndAction = null)
    {
        // A new page turn is ignored until the tweens of the previous one finish.
        if (flagCardParentAnim)
        {
            return;
        }

        flagCardParentAnim = true;
        // Blocks further drag, release and click handling for this gesture, even when the turn is
        // refused at an edge.
        flagFlick = true;

        // A forward turn on the last page, or a backward turn on the first, tweens all three
        // containers back to their slots; the counter reaches 3 when every tween is done, then the
        // animation flag clears and the end action runs.
        if (someFlg ? nowPageNumber == maxPageNumber : nowPageNumber == 0)
        {
            int animCount = 0;
            AnimationCardParent(0, cardParentPosLeft, () =>
            {
                animCount++;
                if (animCount == 3)
                {
                    flagCardParentAnim = false;
                    if (someEndAction != null)
                    {
                        someEndAction();
                    }
                }
            });
            AnimationCardParent(1, cardParentPosDefault, () =>
            {
                animCount++;
                if (animCount == 3)
                {
                    flagCardParentAnim = false;
                    if (someEndAction != null)
                    {
                        someEndAction();
                    }
                }
            });
            AnimationCardParent(2, cardParentPosRight, () =>
            {
                animCount++;
                if (animCount == 3)
                {
                    flagCardParentAnim = false;
                    if (someEndAction != null)
                    {
                        someEndAction();
                    }
                }
            });

            return;
        }

        int count = 0;
        List<GameObject> backData = new List<GameObject>();
        if (someFlg)
        {
            // Forward turn: the centre container slides to the left slot and the right one to the
            // centre; the count reaches 2 when both finish.
            AnimationCardParent(1, cardParentPosLeft, () =>
            {
                count++;
                if (count == 2)
                {
                    flagCardParentAnim = false;
                }
            });
            AnimationCardParent(2, cardParentPosDefault, () =>
            {
                count++;
                if (count == 2)
                {
                    flagCardParentAnim = false;
                }
            });
            // The old left container jumps straight to the right slot to become the new next page.
            cardParentObjectList[0].transform.localPosition = new Vector3(cardParentPosRight, 0, 0);
        }
        else
        {
            // Backward turn mirrors this: the left container slides to the centre and the centre
            // one to the right.
            AnimationCardParent(0, cardParentPosDefault, () =>
            {
                count++;
                if (count == 2)
                {
                    flagCardParentAnim = false;
                }
            });
            AnimationCardParent(1, cardParentPosRight, () =>
            {
                count++;
                if (count == 2)
                {
                    flagCardParentAnim = false;
                }
            });
            // The old right container jumps straight to the left slot to become the new previous
            // page.
            cardParentObjectList[2].transform.localPosition = new Vector3(cardParentPosLeft, 0, 0);
        }

        if (someFlg)
        {
            // Rotates the list so indices 0, 1, 2 again mean left, centre, right: a forward turn
            // gives [old 1, old 2, old 0].
            backData.Add(cardParentObjectList[1]);
            backData.Add(cardParentObjectList[2]);
            backData.Add(cardParentObjectList[0]);
            cardParentObjectList.Clear();
            cardParentObjectList = new List<GameObject>();
            cardParentObjectList.AddRange(backData);
        }
        else
        {
            // A backward turn gives [old 2, old 0, old 1].
            backData.Add(cardParentObjectList[2]);
            backData.Add(cardParentObjectList[0]);
            backData.Add(cardParentObjectList[1]);
            cardParentObjectList.Clear();
            cardParentObjectList = new List<GameObject>();
            cardParentObjectList.AddRange(backData);
        }

        // The edge check above keeps the new page within 0 to maxPageNumber.
        nowPageNumber = someFlg ? nowPageNumber + 1 : nowPageNumber - 1;
        UpdatePageNumber();
        UpdateSlideBtnActive();

        // Passing the far slot position makes CreateCardObjectAll refill only the container that
        // just jumped there.
        CreateCardObjectAll(someFlg ? cardParentPosRight : cardParentPosLeft);
    }

    private void CreateCardObjectAll(float someCreatePos = cardParentPosDefault)
    {
        // Makes sure the three containers exist and hides the children of each container about to
        // be refilled.
        CreateCardObjectParent(someCreatePos);

        int count = 0;
        foreach (GameObject parentObject in cardParentObjectList)
        {
            // Containers 0, 1 and 2 show pages now-1, now and now+1; GetCreateCount returns 0 for
            // page -1 or maxPageNumber+1, so those containers stay empty.
            int nowPage =
                count == 0 ? nowPageNumber - 1 :
                count == 1 ? nowPageNumber :
                nowPageNumber + 1;   // 作りたい親が持つカードを取得するために必要な値

            // After a forward turn only the right container is filled, after a backward turn only
            // the left, and with the centre position all three.
            if (someCreatePos == cardParentPosRight && count == 2)
            {
                for (int i = 0; i < GetCreateCount(nowPage); i++)
                {
                    CreateCardObject(parentObject.GetComponent<CardCollectionCardParent>(), i, nowPage);
                }
            }
            else if (someCreatePos == cardParentPosLeft && count == 0)
            {
                for (int i = 0; i < GetCreateCount(nowPage); i++)
                {
                    CreateCardObject(parentObject.GetComponent<CardCollectionCardParent>(), i, nowPage);
                }
            }
            else if (someCreatePos == cardParentPosDefault)
            {
                for (int i = 0; i < GetCreateCount(nowPage); i++)
                {
                    CreateCardObject(parentObject.GetComponent<CardCollectionCardParent>(), i, nowPage);
                }
            }

            count++;
        }
    }

    private void CreateCardObjectParent(float someCreatePos = cardParentPosDefault)
    {
        // The right position hides only the right container's cards, the left position only the
        // left one's, and the centre position hides all of them.
        if (someCreatePos == cardParentPosRight)
        {
            foreach (GameObject temp in cardParentObjectList[2].GetComponent<CardCollectionCardParent>().childList)
            {
                temp.SetActive(false);
            }
        }
        else if (someCreatePos == cardParentPosLeft)
        {
            foreach (GameObject temp in cardParentObjectList[0].GetComponent<CardCollectionCardParent>().childList)
            {
                temp.SetActive(false);
            }
        }
        else if (someCreatePos == cardParentPosDefault)
        {
            foreach (GameObject parentTemp in cardParentObjectList)
            {
                foreach (GameObject temp in parentTemp.GetComponent<CardCollectionCardParent>().childList)
                {
                    temp.SetActive(false);
                }
            }
        }

        // On the first call the list is still empty, so nothing is hidden and the containers are
        // created below; later calls stop here.
        if (flagCardParentCreate)
        {
            return;
        }

        flagCardParentCreate = true;

        // Creates three containers at the left, centre and right slots and wires their press,
        // release and drag events to the gesture handlers.
        for (int i = 0; i < 3; ++i)
        {
            GameObject cardParentObject = Instantiate(prefabCardView);
            cardParentObject.transform.SetParent(objCardViewParent.transform, false);
            cardParentObject.transform.localPosition = new Vector3(i == 0 ? cardParentPosLeft : i == 1 ? cardParentPosDefault : cardParentPosRight, 0, 0);
            cardParentObject.transform.localScale = new Vector3(1, 1, 1);

            CardCollectionCardParent cardScript = cardParentObject.GetComponent<CardCollectionCardParent>();
            cardScript.eventDown.AddListener(() => UnityEventCardParentPressed());
            cardScript.eventUp.AddListener(() => UnityEventCardParentRelease());
            cardScript.eventDrag.AddListener(() => UnityEventDrag());

            cardParentObjectList.Add(cardParentObject);
            cardParentObject.SetActive(true);
        }
    }

    private void CreateCardObject(CardCollectionCardParent someParent, int someNum, int somePageNum)
    {
        // Page and slot give the position in usedCardData; for example page 2 slot 5 gives 5 + 24
        // = 29.
        var dataIndex = someNum + (somePageNum * cardViewMax);
        var card = usedCardData[dataIndex];
        var lockFlag = false;

        // Count 0 marks a card the player does not own, such as a craft-mode entry, and is shown
        // locked.
        if (card.num == 0)
        {
            lockFlag = true;
        }

        // 未作成だった場合はリストに追加処理
        if (someParent.childList.Count <= someNum)
        {
            GameObject cardObject = Instantiate(prefabCard);
            cardObject.transform.SetParent(someParent.objCardParent.transform, false);
            CardCollectionCard cardScript = cardObject.GetComponent<CardCollectionCard>();

            // A local variable with the field's name; the template is read through this and each
            // card gets its own copy.
            GameObject cardImageUi = Instantiate(this.cardImageUi);
            cardImageUi.transform.SetParent(cardScript.cardImageUiParent.transform, false);
            cardScript.cardImageUI = cardImageUi;

            // Gauge choice, for example rarity 2 at level 1 needing 4: a count of 5 picks sprite
            // 1, a count of 3 picks sprite 0, and level 3 picks sprite 2 whatever the count.
            int reinforcedRequiredCount = GetReinforceRequiredCount(card);

            cardScript.imgLevel.sprite = levelSprite[card.lv - 1];

            if (card.lv >= cardLevelMax)
            {
                cardScript.imgGauge.sprite = gaugeSprite[2];
            }
            else if (card.num >= reinforcedRequiredCount)
            {
                cardScript.imgGauge.sprite = gaugeSprite[1];
            }
            else if (card.num < reinforcedRequiredCount)
            {
                cardScript.imgGauge.sprite = gaugeSprite[0];
            }

            cardScript.SettingCardView(card, lockFlag, reinforcedRequiredCount);
            cardScript.imgLevel.gameObject.SetActive(true);
            cardScript.imgLevel.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
            // The click reads cardScript.cardStatus when it happens, so a reused card object
            // reports the card it shows at that moment.
            cardScript.eventClick.AddListener(() => UnityEventClick(cardScript.cardStatus));
            cardScript.eventDown.AddListener(() => UnityEventCardPressed(cardScript));
            cardScript.eventUp.AddListener(() => UnityEventCardRelease());
            cardScript.eventDrag.AddListener(() => UnityEventDrag());
            someParent.childList.Add(cardObject);
            cardObject.SetActive(true);
        }
        // 作成された物は表示状態を見て、表示処理
        else
        {
            // A reused object already has its listeners from creation, so only its images and card
            // view are updated.
            GameObject cardObject = someParent.childList[someNum];
            CardCollectionCard cardScript = cardObject.GetComponent<CardCollectionCard>();
            int reinforcedRequiredCount = GetReinforceRequiredCount(card);

            cardScript.imgLevel.sprite = levelSprite[card.lv - 1];

            if (card.lv >= cardLevelMax)
            {
                cardScript.imgGauge.sprite = gaugeSprite[2];
            }
            else if (card.num >= reinforcedRequiredCount)
            {
                cardScript.imgGauge.sprite = gaugeSprite[1];
            }
            else if (card.num < reinforcedRequiredCount)
            {
                cardScript.imgGauge.sprite = gaugeSprite[0];
            }

            cardScript.SettingCardView(card, lockFlag, reinforcedRequiredCount);
            cardScript.imgLevel.sprite = levelSprite[card.lv - 1];
            cardScript.imgLevel.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
            cardObject.SetActive(true);
        }
    }

    /// <summary>
    /// 全カードオブジェクトを削除する
    /// </summary>
    private void DeleteAllCardObject()
    {
        // カード情報を削除
        foreach (GameObject temp in cardParentObjectList)
        {
            // Destroys each page container together with its cards, then empties the list.
            Destroy(temp);
        }

        cardParentObjectList.Clear();
    }

    /// <summary>
    /// 指定した親の子オブジェクトを全て削除する
    /// </summary>
    private void DeleteChildObject(GameObject someParentObject)
    {
        foreach (Transform temp in someParentObject.transform)
        {
            // Destroys every direct child of the given object.
            Destroy(temp.gameObject);
        }
    }

    private void ConnectAcceptance<T>(ConnectionCode someConnectionCode, Action<T> someSuccessAction)
    {
        // Maps the code to the string the request carries; an unknown code leaves the string empty
        // and logs a warning.
        string codeString = string.Empty;

        switch (someConnectionCode)
        {
            case ConnectionCode.crd1230: { codeString = "crd1230"; } break;

            default:
                {
                    Debug.LogWarning("CardCollectionSceneManager ： ConnectAcceptance ： " + someConnectionCode + " ： Switch Case Not Found!!");
                }
                break;
        }

        // The parameters start with the code, RequestDataSetting adds the payload through ref, and
        // the result is wrapped under node_param.
        Dictionary<string, object> param = new Dictionary<string, object> { { "code", codeString } };
        RequestDataSetting(someConnectionCode, ref param);
        Dictionary<string, object> request = new Dictionary<string, object> { { "node_param", param } };

        // The reply, read as T, is handed to the success action.
        SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<T>(someConnectionCode, request, (Success) => { someSuccessAction(Success); }, true);
    } 

    private void RequestDataSetting(ConnectionCode someConnectionCode, ref Dictionary<string, object> someParam)
    {
        if (someConnectionCode == ConnectionCode.crd1230)
        {
            // 第1引数にindex 第2引数に削除数
            List<object> sellList = new List<object>();

            List<CardStatus> sell = new List<CardStatus>();
            // With no bulk selection the request sells only selectCardData; otherwise every bulk
            // card.
            if (bulkSellCardData.Count == 0) { sell.Add(selectCardData); }
            else { sell.AddRange(bulkSellCardData); }

            foreach (var data in sell)
            {
                // A single sale sends the sellCount field; a bulk sale sends num - 1 so one copy
                // is kept, for example 5 owned copies sell 4.
                int sellCount = bulkSellCardData.Count == 0 ? this.sellCount : data.num - 1;
                sellList.Add(new Dictionary<string, object> { { "index", data.index }, { "num", sellCount } });
            }
            
            // The payload holds one entry per card, each with the card's index and the count to
            // sell.
            someParam.Add("sell_list", sellList);
        }
    }

    /// <summary>
    /// カード売却 : 通信 : CRD1230の処理を纏めた関数
    /// </summary>
    /// <param name="someConnectEndAction">通信後の正常終了時に走らせたい関数</param>
    private void ConnectCRD1230(Action someConnectEndAction = null)
    {
        // Gold and craft points are read before the request so the completion popup can show how
        // much the sale added.
        var sellBeforeGold = SingletonMonoBehaviour<UserData>.Instance.Nodehead.gold;
        var sellBeforeSoul = SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point;

        ConnectionCode connectionCode = ConnectionCode.crd1230;
        ConnectAcceptance<NodeDataCRD1230>(connectionCode, (Success) =>
        {
            // The completion popup is opened first, then filled with the differences between the
            // values before and after the sale.
            SettingAcceptance(somePopupType: PopupType.SellComplete);
            SellCompletePopupViewCreate(sellBeforeGold, Success.gold, sellBeforeSoul, Success.craft_point);

            // The server's card list replaces the local one, then the list is rebuilt with the
            // selection cleared.
            UpdateUserCardData(Success.user_card_data);
            DataSetup(nowViewType, nowPageNumber, false);

            // Clearing the bulk selection makes the next crd1230 request sell selectCardData
            // unless a new bulk selection is made.
            bulkSellCardData.Clear();
            bulkSellCardData = new List<CardStatus>();

            CreateCardObjectAll();

            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    /// <summary>
    /// 表示を切り替える関数のひな型
    /// </summary>
    private void DisplayControlBase(DisplayType someDisplayType = DisplayType.None,
                                           System.Action someBeforeAction = null,
                                           System.Action someAfterAction = null)
    {
        if (someBeforeAction != null) { someBeforeAction(); }
        // With None the current display is hidden; with a type that display is shown. The before
        // action runs first and the after action last.
        bool otherFlag = someDisplayType == DisplayType.None ? false : true;
        // The display type is cast to an index into displayObjectList, so its elements must follow
        // the DisplayType order.
        displayObjectList[(int)(!otherFlag ? nowDisplayType : someDisplayType)].SetActive(!otherFlag ? false : true);
        if (someAfterAction != null) { someAfterAction(); }
    }

    /// <summary>
    /// 表示切り替えの遷移前に場面切り替え前に走す処理
    /// </summary>
    private void DisplayControlTransition(DisplayType someDisplayType)
    {
        Action endAction = () => // 表示切り替え後に走る処理を厳選
        {
            // Shows the requested display only after the current one has been hidden.
            SettingAcceptance(someDisplayType);
        };

        // DisplayType.None makes DisplayControlBase hide the current display.
        DisplayControlBase(DisplayType.None, null, endAction);
    }

    private void AnimationCardParent(int someIndex, float somePos, Action someAction = null)
    {
        // Tweens the container now at the given list index to x = somePos, y = 0 over
        // paramFlickAnimationTime, and runs the optional action when the tween completes.
        Go.to(
            cardParentObjectList[someIndex].transform,
            paramFlickAnimationTime,
            new GoTweenConfig().localPosition(new Vector3(somePos, 0), false)
            .setEaseType(paramFlickAnimationType).onComplete((next) =>
            {
                if (someAction != null)
                {
                    someAction();
                }
            }));
    }

    /// <summary>
    /// モーダルの制御
    /// </summary>
    private void ModalControl(bool someOpenOrClose, PopupType somePopupType)
    {
        // Converts the popup type to its position in popupObjectList.
        var popupNumber = GetPopupListNumber(somePopupType);

        if (someOpenOrClose)
        {
            // Opens a modal from the listed prefab and stores it by type; opening a type already
            // stored is caught and logged, and the stored entry stays.
            try { createModalList.Add(somePopupType, ModalWindow.ModalObject(popupObjectList[popupNumber], "Modal BG", "Modal Main")); }
            catch (Exception) { Debug.LogWarning("CardCollectionSceneManager : ModalControl : Open : There Is Data Of Same Key!!".Yellow()); }
        }
        else
        {
            // Closing a type that is not open only logs a warning.
            if (createModalList.ContainsKey(somePopupType))
            {
                ModalWindow.SetClose(createModalList[somePopupType]);
                createModalList.Remove(somePopupType);
            }
            else
            { Debug.LogWarning("CardCollectionSceneManager : ModalControl : Close : There Is Data Not Found!!".Yellow()); }
        }
    }

    /// <summary>
    /// 生成しているオブジェクトを返す関数
    /// </summary>
    private GameObject GetModalObject(PopupType somePopupType)
    {
        // Returns null when no modal of that type is open.
        if (createModalList.ContainsKey(somePopupType))
        {
            return createModalList[somePopupType];
        }

        Debug.LogWarning("CardCollectionSceneManager : GetModalObject : " + somePopupType + " : There Is Data Not Found!!".Yellow());
        return null;
    }

    /// <summary>
    /// 生成しているオブジェクトのスクリプトを返す関数
    /// </summary>
    private T GetModalScript<T>(PopupType somePopupType)
    {
        // Returns default(T), null for component types, when the modal is not open or lacks the
        // component.
        if (createModalList.ContainsKey(somePopupType))
        {
            if (createModalList[somePopupType].GetComponent<T>() != null)
            {
                return createModalList[somePopupType].GetComponent<T>();
            }
            else
            {
                Debug.LogWarning("CardCollectionSceneManager : GetModalScript : " + somePopupType + " : There Is Type Not Attach!!".Yellow());
                return default(T);
            };
        }

        Debug.LogWarning("CardCollectionSceneManager : GetModalScript : " + somePopupType + " : There Is Data Not Found!!".Yellow());
        return default(T);
    }

    private int GetPopupListNumber(PopupType somePopupType)
    {
        int listNumber = 0;

        // Fixed mapping to the order of popupObjectList; an unknown type logs a warning and falls
        // back to 0.
        switch (somePopupType)
        {
            case PopupType.Sort: { listNumber = 0; } break;

            case PopupType.Detail: { listNumber = 1; } break;

            case PopupType.Control: { listNumber = 2; } break;

            case PopupType.SellConfirm: { listNumber = 3; } break;

            case PopupType.BulkSellConfirm: { listNumber = 4; } break;

            case PopupType.SellComplete: { listNumber = 5; } break;

            default:
                {
                    Debug.LogWarning("CardCollectionSceneManager ： GetPopupListNumber ： " + somePopupType + " ： Switch Case Not Found!!");
                }
                break;
        }

        return listNumber;
    }

    private void UpdatePageNumber()
    {
        // Both numbers are shown one-based, so page 0 with a last page of 2 reads "1 / 3".
        txtPageCount.SetText("{0} / {1}", nowPageNumber + 1, maxPageNumber + 1);
    }

    private void UpdateSlideBtnActive()
    {
        // With a single page both slide buttons are hidden.
        btnLeftSlide.gameObject.SetActive(nowPageNumber == 0 ? false : true);
        btnRightSlide.gameObject.SetActive(nowPageNumber == maxPageNumber ? false : true);
    }

    private void ViewTypeChangeButtonReset()
    {
        // Makes all six view-type buttons usable again.
        btnViewTypeChange[0].interactable = true;
        btnViewTypeChange[1].interactable = true;
        btnViewTypeChange[2].interactable = true;
        btnViewTypeChange[3].interactable = true;
        btnViewTypeChange[4].interactable = true;
        btnViewTypeChange[5].interactable = true;
    }

    private void ViewTypeChangeButtonSetting(ViewType someViewType)
    {
        // Re-enables the old view's button and disables the new one before storing the new view,
        // so exactly one button is disabled.
        btnViewTypeChange[(int)(nowViewType)].interactable = true;
        btnViewTypeChange[(int)(someViewType)].interactable = false;
        nowViewType = someViewType;
    }

    /// <summary>
    /// カードのまとめ売りポップアップイベントの登録をする関数
    /// </summary>
    private void BulkSellPopupViewCreate()
    {
        var script = GetModalScript<CardCollectionBulkSellConfirmPopup>(PopupType.BulkSellConfirm);
        // Reads the UserData list directly, so it reflects the latest server data rather than
        // userCardData.
        List<CardStatus> cardList = new List<CardStatus>(SingletonMonoBehaviour<UserData>.Instance.Usercarddata);

        bulkSellCardData = null;
        // A new list is made each time, so earlier selections do not carry over.
        bulkSellCardData = new List<CardStatus>();

        // まとめて売却するカードのデータを保持する
        foreach (var card in cardList)
        {
            // 最大レベル、所持数2枚以上、お気に入り登録なし、デッキ未使用のカードを売却対象に追加する
            if (card.lv >= cardLevelMax && card.num >= 2 && card.favorite == 0 && card.isDeckUse == false)
            {
                bulkSellCardData.Add(card);
            }
        }

        // ポップアップの中身を初期化する
        script.Init();

        // まとめ売りするカードが存在しない場合
        if (bulkSellCardData.Count == 0)
        {
            // With nothing to sell the OK button is hidden, so no request can be sent from this
            // popup.
            script.btnOk.gameObject.SetActive(false);
            return;
        }
        script.btnOk.gameObject.SetActive(true);

        int gold = 0;
        int craftValue = 0;
        var dicRareNum = new Dictionary<int, int>();

        // 取得するデータの情報をまとめる
        // 1 - N
        // 2 - R
        // 3 - SR
        // 4 - UR
        foreach(var data in bulkSellCardData)
        {
            // Every card sells all but one copy, for example a sale price of 100 with 4 copies
            // adds 300 gold.
            gold += data.sellG * (data.num - 1);
            craftValue += data.sellS * (data.num - 1);

            // Sums the copies to sell per rarity, for example two rarity 2 cards with 3 and 4
            // copies give 2 + 3 = 5.
            if (dicRareNum.ContainsKey(data.rare))
            {
                int rarityAddCount = 0;
                dicRareNum.TryGetValue(data.rare, out rarityAddCount);
                dicRareNum[data.rare] = rarityAddCount + (data.num - 1);
            }
            else
            {
                dicRareNum.Add(data.rare, data.num - 1);
            }
        }

        foreach(var rarity in dicRareNum)
        {
            // Only rarities 1 to 4 have a text field; other rarities are counted but not shown.
            if (rarity.Key == 1) { script.txtCountN.SetText(rarity.Value); }
            else if (rarity.Key == 2) { script.txtCountR.SetText(rarity.Value); }
            else if (rarity.Key == 3) { script.txtCountSR.SetText(rarity.Value); }
            else if (rarity.Key == 4) { script.txtCountUR.SetText(rarity.Value); }
        }

        // Shows the gold and craft points the sale would give.
        script.txtGold.SetText(gold);
        script.txtEther.SetText(craftValue);
    }

    /// <summary>
    /// カードの売却完了時に獲得量を表示する処理
    /// </summary>
    private void SellCompletePopupViewCreate(int someSellBeforeGold, int someSellAfterGold, int someSellBeforeSoul, int someSellAfterSoul)
    {
        // Shows the gains as differences, for example 1000 gold before and 1600 after shows 600.
        var script = GetModalScript<CardCollectionSellCompletePopup>(PopupType.SellComplete);
        script.txtGetGold.SetText("{0}", someSellAfterGold - someSellBeforeGold);
        script.txtGetSoul.SetText("{0}", someSellAfterSoul - someSellBeforeSoul);
    }


    private void GotoMainScene()
    {
        // Closes every open modal first; the keys are copied with ToList because ModalControl
        // removes entries while the loop runs.
        if(createModalList.Count != 0)
        {
            foreach (var modalList in createModalList.Keys.ToList())
            {
                ModalControl(false, modalList);
            }
        }
        
        // Moves to the main page scene after the modals are closed.
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE, true);
    }
}
