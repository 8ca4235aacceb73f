/*
 * Runs the deck editing screen: owned cards fill a paged scroll area, and the player drags them
 * into deck slots, moves or swaps cards between slots, or drags a card out of the deck to empty
 * its slot. Two DragArea components report clicks, drags and page changes back through the
 * IDragObjectHandler methods. Each area's slots are wrapped in CardAccessor objects that pair a
 * slot root with a card image. The cards held in the deck slots drive the shown cost, the grey "in
 * use" tint on scroll cards, the edited check and the save payload. Initialize runs from
 * SceneStart or, when no UserData object exists, from Start; a save sends ten slot indexes to the
 * server, and SceneEnd waits until the reply clears isConnect.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System;

/// <summary>
/// デッキ編集画面のSceneManager
/// </summary>
public class DeckEditMain : SceneRoot, IDragObjectHandler
{
    /// <summary>
    /// Instantiated once for every deck and scroll slot and once inside each of the two drag
    /// proxies; CardAccessor expects it to carry a CardImageUI component.
    /// </summary>
    [Header("元カード")]
    [SerializeField, Tooltip("prefab")]
    private GameObject cardImageUIPrefab = null;

    /// <summary>
    /// Root for the floating cards that follow the pointer; Initialize instantiates it twice, once
    /// for the dragged card and once for the card sent back during a swap.
    /// </summary>
    [Header("ドラッグカード")]
    [SerializeField, Tooltip("GameObject")]
    private GameObject dragCardPrefab = null;

    /// <summary>
    /// Pairs a slot or proxy root with the card image placed under it. The root is what DragArea
    /// keys by and what tweens move, while the card image object is shown or hidden to mark whether
    /// the slot holds a card.
    /// </summary>
    class CardAccessor
    {
        public CardAccessor(GameObject gameObj, GameObject cardObj)
        {
            this.gameObject = gameObj;
            this.cardImageUIObject = cardObj;
            // The CardImageUI is fetched once here, so the card object passed in must already
            // carry that component.
            this.cardImageUI = cardObj.GetComponent<CardImageUI>();
        }

        public GameObject gameObject { get; private set; }
        public GameObject cardImageUIObject { get; private set; }
        public CardImageUI cardImageUI { get; private set; }

        /// <summary>
        /// Reads and writes the status stored on the CardImageUI itself, so a slot's card lives in
        /// the UI component and not in this wrapper.
        /// </summary>
        public CardStatus cardStatus
        {
            get { return this.cardImageUI.cardStatus; }
            set
            {
                // Only writes through when the value differs; assigning the same status again
                // leaves the component untouched.
                if (this.cardImageUI.cardStatus != value)
                {
                    this.cardImageUI.cardStatus = value;
                }
            }
        }

        public void SetActiveForCardStatus()
        {
            // Shows the card image only while a status is held; a null status hides it, which is
            // how a slot is displayed as empty.
            this.cardImageUIObject.SetActive(this.cardStatus != null);
        }

        /// <summary>
        /// Slides the root to pos in local space over 0.1 seconds. When the tween finishes, the
        /// optional callback runs first and the root is then hidden, so callers commit slot changes
        /// at the moment the proxy disappears.
        /// </summary>
        public void SetMoveTween(Vector3 pos, Action completeAction = null)
        {
            var tween = new GoTween(this.gameObject.transform, 0.1f, new GoTweenConfig().localPosition(pos));
            tween.setOnCompleteHandler((action) =>
            {
                if (completeAction != null)
                {
                    completeAction();
                }
                this.gameObject.SetActive(false);
            });
            Go.addTween(tween);
        }

        public void UseColor(bool isUse)
        {
            // true tints the image half grey to mark a scroll card already placed in the deck;
            // false restores full white.
            this.cardImageUI.cardImage.color = isUse ? new Color(0.5f, 0.5f, 0.5f) : new Color(1f, 1f, 1f);
        }
    }

    [Header("メイン Transform")]
    [SerializeField, Tooltip("Transform")]
    private RectTransform rootTransform = null;

    /// <summary>
    /// Set in Awake when the scene is opened on its own without a UserData object; it makes Start
    /// load asset bundles and makes Initialize use a generated card list.
    /// </summary>
    private bool isUnitTest = false;
    /// <summary>
    /// True from the start of DeckSaveDone until the server answers with success or failure;
    /// SceneEnd keeps yielding while it is set.
    /// </summary>
    private bool isConnect = false;           // 画面連携完了フラグ

    private int SelectedDeckID = 0;           // 選択デッキID
    private JOB_TYPE DeckJobType = 0;         // デッキJOB
    private string DeckName;                  // 選択デッキ名

    /// <summary>
    /// Slot indexes taken by GetDeckCardIndexList after loading; isEditDeck compares the current
    /// slots against it position by position.
    /// </summary>
    private List<int> StartDeckCardIndexList = null; // 変更チェック用

    [Header("デッキエリア")]
    [SerializeField, Tooltip("GameObject")]
    private GameObject deckBaseObject = null;

    private DragArea deckArea = null;
    /// <summary>
    /// Floating card that follows the pointer during every drag and slides to its drop position.
    /// </summary>
    private CardAccessor dragCardAccessor = null;
    /// <summary>
    /// Second floating card, used only when a deck card is dropped on an occupied slot, to carry
    /// the displaced card back to the source slot.
    /// </summary>
    private CardAccessor swapCardAccessor = null;
    /// <summary>
    /// Keyed by each deck slot root from deckArea.dragObjectDic, so a slot GameObject passed in by
    /// DragArea finds its accessor directly.
    /// </summary>
    private Dictionary<GameObject, CardAccessor> deckAccessorDic = null;

    [Header("スクロールエリア")]
    [SerializeField, Tooltip("GameObject")]
    private GameObject scrollBaseObject = null;

    [SerializeField, Tooltip("左矢印 GameObject")]
    private GameObject scrollLeftObject = null;

    [SerializeField, Tooltip("右矢印 GameObject")]
    private GameObject scrollRightObject = null;

    private DragArea scrollArea = null;
    /// <summary>
    /// Keyed by each scroll slot root; the slots are reused across pages and their card images are
    /// refilled by SetChildCardImageUI.
    /// </summary>
    private Dictionary<GameObject, CardAccessor> scrollAccessorDic = null;

    /// <summary>
    /// Cards owned by the user; in the unit-test path this is a generated list with one card per
    /// CardStatusDic entry.
    /// </summary>
    private List<CardStatus> UserCardList = null;     // ユーザーの所持カードリスト
    /// <summary>
    /// Filtered and sorted list shown in the scroll area; the integer keys passed to
    /// ScrollUpdateObjectDic are used directly as positions in this list.
    /// </summary>
    private List<CardStatus> selectCardList = null;   // 表示するカードリスト

    #region カード詳細簡易表示用
    [Header("カード簡易テキスト表示")]
    [SerializeField, Tooltip("GameObject")]
    private GameObject cardTextObject = null;
    #endregion

    #region コスト表示用

    [Header("コスト表示")]
    [SerializeField, Tooltip("NumberUI")]
    private NumberUI costNumberUI = null;

    #endregion

    #region 各種Switch,Button
    [Header("スイッチとボタン")]
    [SerializeField, Tooltip("SwithButton")]
    private SwithButton jobSwitchButton = null;   // JOB切り替えボタン

    [SerializeField, Tooltip("SwithButton")]
    private SwithButton modeSwitchButton = null;  // モード切り替えボタン

    [SerializeField, Tooltip("Button")]
    private Button sortButton = null;             // ソートボタン

    [SerializeField, Tooltip("GameObject")]
    private GameObject sortModalPrefab = null;    // ソート用モーダルprefab

    [SerializeField, Tooltip("Button")]
    private Button okButton = null;               // OKボタン

    [SerializeField, Tooltip("Button")]
    private Button backButton = null;             // Backボタン
    #endregion

    #region テキスト系　表示用

    [Header("テキスト")]
    [SerializeField, Tooltip("ページ Text")]
    private Text pageText = null;                 // ページText

    [SerializeField, Tooltip("クラフトポイント Text")]
    private Text pointText = null;                // クラフトポイントText

    #endregion

    #region カード詳細表示用

    [Header("カード詳細モーダル")]
    [SerializeField, Tooltip("GameObject")]
    private GameObject cardDetilModalPrefab = null; // カード詳細モーダルprefab

    [SerializeField, Tooltip("GameObject")]
    private GameObject cardSellModalPrefab = null;  // 売却モーダルprefab

    [SerializeField, Tooltip("GameObject")]
    private GameObject cardVarietyModalPrefab = null; //精製・ラアップ用モーダル

    #endregion

    /// <summary>
    /// When no object named UserData exists, one is created from Resources and given that name so
    /// later Find calls see it. Job FIGHTER and a deck ID from GetUnusedDeckID are then chosen, and
    /// isUnitTest makes Start do the loading and initializing itself.
    /// </summary>
    private void Awake()
    {
        if (GameObject.Find("UserData") == null)
        {
            var userData = (GameObject)Instantiate(Resources.Load("UserData"));
            userData.name = "UserData";
            SingletonMonoBehaviour<UserData>.Instance.SelectedJobType = JOB_TYPE.FIGHTER;
            SingletonMonoBehaviour<UserData>.Instance.SelectedDeckID = new DeckUnitController2().GetUnusedDeckID();
            this.isUnitTest = true;
        }
    }

    /// <summary>
    /// Entry point in the scene flow; it runs the same Initialize that Start runs in the unit-test
    /// path.
    /// </summary>
    public override System.Collections.IEnumerator SceneStart()
    {
        yield return StartCoroutine(this.Initialize());
    }

    public override System.Collections.IEnumerator SceneEnd()
    {
        // Holds the scene change back until a pending save reply has been handled, so the success
        // handler can update UserData before the scene is left.
        while(this.isConnect)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Does nothing outside the unit-test path. Otherwise it initializes sound, loads each named
    /// asset bundle in turn from the local test source, registers sounds only after the bundles are
    /// loaded, and then runs Initialize.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        if (this.isUnitTest)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Init();

            SingletonMonoBehaviour<AssetBundleManager>.Instance.IsLocalTest = true;
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.DownloadAssetBundleCoroutine());
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("csv"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("text"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("card"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("job"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("enemy"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("image"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("bgm"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("se"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("voice"));

            SingletonMonoBehaviour<SoundManager>.Instance.AddSoundsFromAssetBundle();

            yield return StartCoroutine(this.Initialize());
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private System.Collections.IEnumerator Initialize()
    {
        // 選択しているデッキデータ
        this.SelectedDeckID = SingletonMonoBehaviour<UserData>.Instance.SelectedDeckID;
        this.DeckJobType = SingletonMonoBehaviour<UserData>.Instance.SelectedJobType;

        // The generated list numbers card indexes from 1, so no generated card has index 0, the
        // value GetDeckCardIndexList and the save use for an empty slot.
        if (isUnitTest)
        {
            var index = 1;
            this.UserCardList = new List<CardStatus>();
            foreach (var key in CardStatus.CardStatusDic.Keys)
            {
                this.UserCardList.Add(new CardStatus(key, 1, index, 0, 1, 0));
                index++;
            }
        }
        else
        {
            // 保持しているカード一覧
            this.UserCardList = SingletonMonoBehaviour<UserData>.Instance.Usercarddata;
        }

        // ドラッグ時のカードイメージ要素を作成
        this.swapCardAccessor = this.CreateDragChildCardImageUI(this.dragCardPrefab);
        // The drag proxy is created after the swap proxy, so it is the later sibling under
        // rootTransform and draws above it when both are moving.
        this.dragCardAccessor = this.CreateDragChildCardImageUI(this.dragCardPrefab);

        // DragAreaの作成
        this.deckArea = this.deckBaseObject.GetComponent<DragArea>();
        // Accessors are built from the slots DragArea holds, so deckArea is initialized before its
        // dragObjectDic is read, and the accessors must exist before SetUpDeckCards fills them.
        this.deckArea.Initialize(false);
        this.deckArea.iDragObjectHandler = this;
        this.deckAccessorDic = this.CreateChildCardImageUI(new List<GameObject>(this.deckArea.dragObjectDic.Values));

        // デッキセット初期値
        yield return StartCoroutine(this.SetUpDeckCards());

        // ScrollAreaの作成
        this.scrollArea = this.scrollBaseObject.GetComponent<DragArea>();
        // The scroll area is set up after the deck is loaded, so scroll cards shown later can be
        // greyed against the loaded deck.
        this.scrollArea.Initialize(true);
        this.scrollArea.iDragObjectHandler = this;
        this.scrollAccessorDic = this.CreateChildCardImageUI(new List<GameObject>(this.scrollArea.dragObjectDic.Values));

        // 切り替えボタンのセッティングをする
        this.jobSwitchButton.SetButtonText((int)EditJobMode.ALL, "全体");
        this.jobSwitchButton.SetButtonText((int)EditJobMode.NORMAL, CardStatus.GetNameJobType(this.DeckJobType));
        this.jobSwitchButton.SetButtonText((int)EditJobMode.COMMON, "共通");

        // Every filter and mode button just rebuilds the scroll list, which reads the current
        // Select values; the job filter starts at ALL and the mode at the owned-card list.
        this.jobSwitchButton.Select = (int)EditJobMode.ALL;
        this.jobSwitchButton.SetButtonAction((int)EditJobMode.ALL, () => { this.refreshScrollStatus(); });
        this.jobSwitchButton.SetButtonAction((int)EditJobMode.NORMAL, () => { this.refreshScrollStatus(); });
        this.jobSwitchButton.SetButtonAction((int)EditJobMode.COMMON, () => { this.refreshScrollStatus(); });

        this.modeSwitchButton.SetButtonText((int)ScrollMode.DECK, "一覧モード");
        this.modeSwitchButton.SetButtonText((int)ScrollMode.CRAFT, "生成モード");
        this.modeSwitchButton.Select = (int)ScrollMode.DECK;
        this.modeSwitchButton.SetButtonAction((int)ScrollMode.DECK, () => { this.refreshScrollStatus(); });
        this.modeSwitchButton.SetButtonAction((int)ScrollMode.CRAFT, () => { this.refreshScrollStatus(); });

        // ソートボタンのセッティングをする
        this.sortButton.onClick.AddListener(() => { this.OnClikSortButton(); });

        // okボタンのセッティングをする
        this.okButton.onClick.AddListener(() => { this.OnClickOKButton(); });

        // backボタンのセッティングをする
        this.backButton.onClick.AddListener(() => { this.OnClickBackButton(); });

        // カードリストを作成する
        this.refreshScrollStatus();

        // コストを更新
        this.RefreshDeckCost();

        // カードのテキスト表示を非表示
        this.cardTextObject.SetActive(false);
        // Moved to last sibling so the card text draws above the other children of its parent when
        // it is shown.
        this.cardTextObject.transform.SetAsLastSibling();
    }

    /// <summary>
    /// テキスト表示を更新
    /// </summary>
    private void SetTexts()
    {
        // Page text reads as current/maximum, for example 2/3, and each arrow is hidden at its end
        // of the range: with PageMax 1, both arrows are hidden. The point text shows craft_point
        // from UserData's Nodehead.
        this.pageText.text = this.scrollArea.Page + "/" + this.scrollArea.PageMax;
        this.pointText.text = SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point.ToString();
        this.scrollLeftObject.SetActive(this.scrollArea.Page > 1);
        this.scrollRightObject.SetActive(this.scrollArea.Page < this.scrollArea.PageMax);
    }

    /// <summary>
    /// ドラッグ用カードイメージを作成
    /// </summary>
    private CardAccessor CreateDragChildCardImageUI(GameObject p)
    {
        // The proxy starts hidden under rootTransform; DragStart shows it and SetMoveTween hides
        // it again.
        var rootObject = (GameObject)Instantiate(p);
        rootObject.transform.SetParent(this.rootTransform, false);
        rootObject.SetActive(false);
        var cardObject = (GameObject)Instantiate(this.cardImageUIPrefab);
        cardObject.transform.SetParent(rootObject.transform, false);
        cardObject.transform.localPosition = Vector3.zero;
        return new CardAccessor(rootObject, cardObject);
    }

    /// <summary>
    /// カードイメージを作成
    /// </summary>
    private Dictionary<GameObject, CardAccessor> CreateChildCardImageUI(List<GameObject> objectList)
    {
        // Each slot gets its own hidden card image; an empty slot is simply one whose image stays
        // inactive.
        var accessDic = new Dictionary<GameObject, CardAccessor>();
        foreach (var origRoot in objectList)
        {
            var cardObject = (GameObject)Instantiate(this.cardImageUIPrefab);
            cardObject.transform.SetParent(origRoot.transform, false);
            cardObject.transform.localPosition = Vector3.zero;
            cardObject.SetActive(false);

            accessDic[origRoot] = new CardAccessor(origRoot, cardObject);
        }

        return accessDic;
    }

    /// <summary>
    /// デッキのコストを更新
    /// </summary>
    private void RefreshDeckCost()
    {
        // Shows ten times the average cost of filled slots, using integer division: costs 3, 4 and
        // 4 give 11 * 10 / 3 = 36. Empty slots are left out of the average. An empty deck shows 0
        // and disables OK, which also keeps the zero count out of the division.
        var cost = 0;
        var count = 0;
        foreach (var index in this.deckArea.dragObjectDic.Keys)
        {
            // カードが格納されているデッキオブジェクト
            GameObject deckObject = this.deckArea.dragObjectDic[index];
            // デッキオブジェクトに保持してるカード情報
            CardStatus currentDeckCardStatus = this.deckAccessorDic[deckObject].cardStatus;
            if (currentDeckCardStatus != null)
            {
                cost += currentDeckCardStatus.cost;
                count++;
            }
        }

        // カウントゼロ時の判定
        if (count == 0)
        {
            this.costNumberUI.Number = 0;
            this.okButton.interactable = false;
        }
        else
        {
            this.costNumberUI.Number = cost * 10 / count;
            this.okButton.interactable = true;
        }
    }

    /// <summary>
    /// デッキ外の使用状態を更新
    /// </summary>
    private void SetUseDeckOutCard(CardAccessor deckCard)
    {
        // デッキ内は格納されているカードがなかった
        if (deckCard.cardStatus == null)
        {
            return;
        }
        // Restores full colour to the scroll card whose index matches deckCard, used when that
        // card leaves the deck, so it must be called while deckCard still holds the outgoing
        // status. Only the first match among the current scroll slots is changed, and nothing
        // happens if the card is not among them.
        var index = deckCard.cardStatus.index;

        foreach (var access in this.scrollAccessorDic.Values)
        {
            // デッキ外に格納されいてるカードがなかった
            if (access.cardStatus == null)
            {
                continue;
            }

            // 更新するデッキカードの情報とデッキ外のカード情報が一致
            if (index == access.cardStatus.index)
            {
                access.UseColor(false);
                break;
            }
        }
    }

    /// <summary>
    /// デッキ外の使用状態を更新
    /// </summary>
    private void SetUseDeckForScrollCard(CardAccessor scrollCard)
    {
        // Greys scrollCard when any deck slot holds a card with the same index, and restores it
        // otherwise; a scroll card with no status is compared as index 0.
        var exists = false;

        var index = 0;
        if (scrollCard.cardStatus != null)
        {
            index = scrollCard.cardStatus.index;
        }
        
        foreach (var access in this.deckAccessorDic.Values)
        {
            // デッキ外に格納されいてるカードがなかったらFalse
            if (access.cardStatus == null)
            {
                continue;
            }
            
            // 更新するデッキカードの情報とデッキ外のカード情報が一致だったらTrue
            if (index == access.cardStatus.index)
            {
                exists = true;
                break;
            }
        }

        scrollCard.UseColor(exists);
    }

    /// <summary>
    /// カードを表示
    /// </summary>
    private System.Collections.IEnumerator SetChildCardImageUI(Dictionary<int, GameObject> objectDic, List<CardStatus> cardStatusList)
    {
        // Hides every slot image first and waits one frame, then fills, one card per frame, the
        // slots whose key is a valid position in cardStatusList. If a page's keys run 10 to 19 and
        // 16 cards are listed, keys 16 to 19 stay hidden.
        foreach (var cardRoot in objectDic.Values)
        {
            this.scrollAccessorDic[cardRoot].cardImageUIObject.SetActive(false);
        }
        yield return null;

        var numList = new List<int>(objectDic.Keys);
        foreach (var num in numList)
        {
            var cardRoot = objectDic[num];
            if (0 <= num && num < cardStatusList.Count)
            {
                this.scrollAccessorDic[cardRoot].cardImageUIObject.SetActive(true);
                this.scrollAccessorDic[cardRoot].cardImageUI.SetStatus(cardStatusList[num]);
                this.SetUseDeckForScrollCard(this.scrollAccessorDic[cardRoot]);
                yield return null;
            }
        }
    }

    /// <summary>
    /// カードドラッグ状態のセットアップ（開始時）
    /// </summary>
    private void DragStartDragCardObject(GameObject dragObject)
    {
        // デッキのオブジェクトをドラッグしている
        if (this.deckBaseObject == dragObject.transform.parent.gameObject)
        {
            // The slot's parent decides which area the object belongs to. A deck card's slot image
            // is hidden while the proxy carries it; a scroll card stays visible but greyed.
            this.deckAccessorDic[dragObject].cardImageUIObject.SetActive(false);
            this.dragCardAccessor.cardImageUI.SetStatus(this.deckAccessorDic[dragObject].cardImageUI.cardStatus);
        }
        else
        {
            this.scrollAccessorDic[dragObject].UseColor(true);
            this.dragCardAccessor.cardImageUI.SetStatus(this.scrollAccessorDic[dragObject].cardImageUI.cardStatus);
        }
    }

    /// <summary>
    /// カードドラッグ状態のセットアップ（終了時）
    /// </summary>
    private void DragEndDropCard(GameObject dropObject, Vector2 screenPosition)
    {
        // スクロールエリアのオブジェクトからデッキエリアにドロップ完了
        if (this.scrollBaseObject == dropObject.transform.parent.gameObject)
        {
            // Scroll card dropped: if the point lands on a deck slot, the proxy slides there and
            // the slot takes the card when the tween ends, replacing whatever it held; otherwise
            // the proxy slides back and the scroll card returns to full colour.
            GameObject deckObject = this.deckArea.GetGameObjectFromPoint(screenPosition);
            if (deckObject != null)
            {
                Vector3 dragCardMovePos = (Vector3)this.deckArea.GetScreenPositionDragObject(deckObject);

                this.dragCardAccessor.SetMoveTween(dragCardMovePos, () =>
                {
                    this.deckAccessorDic[deckObject].cardStatus = this.scrollAccessorDic[dropObject].cardStatus;
                    this.deckAccessorDic[deckObject].SetActiveForCardStatus();
                    this.RefreshDeckCost();
                });

                // Runs right away, before the tween callback, so the slot still holds the card
                // being replaced and that card's scroll entry is un-greyed; the dragged card stays
                // greyed from DragStart.
                this.SetUseDeckOutCard(this.deckAccessorDic[deckObject]);
            }
            else
            {
                Vector3 dragCardMovePos = (Vector3)this.scrollArea.GetScreenPositionDragObject(dropObject);
                this.dragCardAccessor.SetMoveTween(dragCardMovePos, () =>
                {
                    this.scrollAccessorDic[dropObject].SetActiveForCardStatus();
                    this.scrollAccessorDic[dropObject].UseColor(false);
                });
            }

        }
        // デッキエリアのオブジェクトをドラッグしている
        else if (this.deckArea.isAreaContainsPoint(screenPosition))
        {
            // ドロップする対象のオブジェクトを取得
            GameObject deckObject = this.deckArea.GetGameObjectFromPoint(screenPosition);

            // Deck card dropped inside the deck area. Dropping on its own slot or on no slot goes
            // to the last branch, which slides the proxy back and shows the card again.
            if (deckObject != null && deckObject != dropObject)
            {
                if (this.deckAccessorDic[deckObject].cardStatus != null)
                {
                    // Both statuses are read before any tween starts, so the swap comes out the
                    // same whichever of the two completion callbacks runs first.
                    var dropCardStatus = this.deckAccessorDic[dropObject].cardStatus;
                    var deckCardStatus = this.deckAccessorDic[deckObject].cardStatus;
                    Vector3 dragCardMovePos = (Vector3)this.deckArea.GetScreenPositionDragObject(deckObject);

                    this.dragCardAccessor.SetMoveTween(dragCardMovePos, () =>
                    {
                        this.deckAccessorDic[deckObject].cardStatus = dropCardStatus;
                        this.deckAccessorDic[deckObject].SetActiveForCardStatus();
                    });

                    // The swap proxy starts on the target slot showing its card and slides to the
                    // source slot, while the target's own image is hidden so that card does not
                    // appear twice during the move.
                    this.swapCardAccessor.gameObject.SetActive(true);
                    this.swapCardAccessor.gameObject.transform.localPosition = (Vector3)this.deckArea.GetScreenPositionDragObject(deckObject);
                    this.swapCardAccessor.cardImageUI.SetStatus(deckCardStatus);

                    var swapCardMovePos = (Vector3)this.deckArea.GetScreenPositionDragObject(dropObject);
                    this.swapCardAccessor.SetMoveTween(swapCardMovePos, () =>
                    {
                        this.deckAccessorDic[dropObject].cardStatus = deckCardStatus;
                        this.deckAccessorDic[dropObject].SetActiveForCardStatus();
                    });

                    this.deckAccessorDic[deckObject].cardImageUIObject.SetActive(false);
                }
                else
                {
                    // Empty target: the card moves over and the source slot is cleared in the same
                    // callback. Neither this branch nor the swap refreshes the cost, since the
                    // deck keeps the same cards.
                    Vector3 dragCardMovePos = (Vector3)this.deckArea.GetScreenPositionDragObject(deckObject);
                    this.dragCardAccessor.SetMoveTween(dragCardMovePos, () =>
                    {
                        this.deckAccessorDic[deckObject].cardStatus = this.deckAccessorDic[dropObject].cardStatus;
                        this.deckAccessorDic[deckObject].SetActiveForCardStatus();

                        this.deckAccessorDic[dropObject].cardStatus = null;
                        this.deckAccessorDic[dropObject].SetActiveForCardStatus();
                    });
                }
            }
            else
            {
                Vector3 dragCardMovePos = (Vector3)this.deckArea.GetScreenPositionDragObject(dropObject);
                this.dragCardAccessor.SetMoveTween(dragCardMovePos, () =>
                {
                    this.deckAccessorDic[dropObject].SetActiveForCardStatus();
                });
            }
        }
        else
        {
            // Dropped outside the deck area: the card is removed at once with no tween. The scroll
            // entry is un-greyed before the slot is cleared, because SetUseDeckOutCard reads the
            // slot's status.
            this.SetUseDeckOutCard(this.deckAccessorDic[dropObject]);
            this.deckAccessorDic[dropObject].cardStatus = null;
            this.deckAccessorDic[dropObject].SetActiveForCardStatus();
            this.dragCardAccessor.gameObject.SetActive(false);
            this.RefreshDeckCost();
        }
    }

    #region クリック処理

    /// <summary>
    /// ドラッグエリアのオブジェクトクリック
    /// </summary>
    /// <param name="clicObject"></param>
    public void ClicObject(GameObject clicObject)
    {
        // The slot's parent decides whether the deck or scroll accessors hold the object; an empty
        // slot opens nothing.
        CardStatus clicCardStatus = null;

        // デッキ内カードがクリックされた
        if (this.deckBaseObject == clicObject.transform.parent.gameObject)
        {
            clicCardStatus = this.deckAccessorDic[clicObject].cardStatus;
        }
        else
        {
            clicCardStatus = this.scrollAccessorDic[clicObject].cardStatus;
        }

        // 格納カードの情報が無ければreturn
        if (clicCardStatus == null)
        {
            return;
        }

        var modal = ModalWindow.ModalObject(this.cardDetilModalPrefab);
        var detailModal = modal.GetComponent<CardDetailModal>();
        // Every button closes the detail modal first. Sell opens the sell modal, and OpenLevelup
        // and OpenCraft open the variety modal with true or false. Each close callback rebinds
        // deck slots to the current card list and rebuilds the scroll list while keeping the
        // current page.
        detailModal.Init(clicCardStatus, (buttontype, cardStatus) =>
        {
            ModalWindow.SetClose(modal);
            switch (buttontype)
            {
                case CardDetailModal.ButtonType.OpenSell:
                    ModalWindow.SetClose(modal);
                    var modal2 = ModalWindow.ModalObject(this.cardSellModalPrefab);
                    var sellModal = modal2.GetComponent<CardSellModal>();
                    sellModal.Init(cardStatus, () => 
                    { 
                        ModalWindow.SetClose(modal2);
                        this.refreshDeckStatus();
                        this.refreshScrollStatus(false);
                    });
                    break;

                case CardDetailModal.ButtonType.OpenLevelup:
                    {
                        var modal3 = ModalWindow.ModalObject(this.cardVarietyModalPrefab);
                        var varietyModal3 = modal3.GetComponent<CardVarietyModal>();
                        varietyModal3.Init(cardStatus, true, () =>
                        {
                            ModalWindow.SetClose(modal3);
                            this.refreshDeckStatus();
                            this.refreshScrollStatus(false);
                        });
                    }
                    break;

                case CardDetailModal.ButtonType.OpenCraft:
                    {
                        var modal4 = ModalWindow.ModalObject(this.cardVarietyModalPrefab);
                        var varietyModal4 = modal4.GetComponent<CardVarietyModal>();
                        varietyModal4.Init(cardStatus, false, () =>
                        {
                            ModalWindow.SetClose(modal4);
                            this.refreshDeckStatus();
                            this.refreshScrollStatus(false);
                        });
                    }
                    break;

                default:
                    break;
            }
        },
        false,
        true);
    }

    /// <summary>
    /// ドラッグエリアのオブジェクト押下開始
    /// </summary>
    public void BeginHoldObject(GameObject holdObject)
    {
        CardStatus clicCardStatus = null;
        // デッキ内カードがクリックされた
        if (this.deckBaseObject == holdObject.transform.parent.gameObject)
        {
            clicCardStatus = this.deckAccessorDic[holdObject].cardStatus;
        }
        else
        {
            clicCardStatus = this.scrollAccessorDic[holdObject].cardStatus;
        }

        // 格納カードの情報が無ければreturn
        if (clicCardStatus == null)
        {
            return;
        }
    }

    /// <summary>
    /// ドラッグエリアのオブジェクト押下終了
    /// </summary>
    public void EndHoldObject(GameObject holdObject)
    {
        this.cardTextObject.SetActive(false);
    }

    #endregion

    #region ドラッグ操作

    /// <summary>
    /// ドラッグしていいかのチェック
    /// </summary>
    /// <param name="dragObject"></param>
    public bool DragEnabled(GameObject dragObject)
    {
        // スクロールエリアのオブジェクトのとき
        if (this.scrollBaseObject == dragObject.transform.parent.gameObject)
        {
            // A scroll card can be dragged only while its image is shown, its num is above 0 and
            // no deck slot holds a card with the same index, so one card cannot be placed in the
            // deck twice.
            CardAccessor drapAccess = this.scrollAccessorDic[dragObject];
            if (drapAccess.cardImageUIObject.activeSelf)
            {
                if (drapAccess.cardStatus.num <= 0)
                {
                    return false;
                }

                var dragCardIndex = drapAccess.cardStatus.index;
                foreach (var access in this.deckAccessorDic.Values)
                {
                    if (access.cardStatus != null && access.cardStatus.index == dragCardIndex)
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        // A deck slot can be dragged only while its image is visible, that is, while it holds a
        // card and is not already being carried.
        CardAccessor deckAccess = this.deckAccessorDic[dragObject];
        if (deckAccess.cardImageUIObject.activeSelf)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// ドラッグオブジェクト開始
    /// </summary>
    /// <param name="dragObject"></param>
    /// <param name="screenPosition"></param>
    public void DragStart(GameObject dragObject, Vector2 screenPosition)
    {
        // screenPosition is written straight into the proxy's local position under rootTransform,
        // the same space the drop tweens target through GetScreenPositionDragObject.
        this.dragCardAccessor.gameObject.SetActive(true);
        this.dragCardAccessor.gameObject.transform.localPosition = (Vector3)screenPosition;

        // カードドラッグ状態のセットアップ
        this.DragStartDragCardObject(dragObject);
    }

    /// <summary>
    /// ドラッグオブジェクト
    /// </summary>
    /// <param name="dragObject"></param>
    /// <param name="screenPosition"></param>
    public void DragObject(GameObject dragObject, Vector2 screenPosition)
    {
        this.dragCardAccessor.gameObject.transform.localPosition = (Vector3)screenPosition;
    }

    /// <summary>
    /// ドラッグオブジェクト終了
    /// </summary>
    /// <param name="dragObject"></param>
    public void DragEnd(GameObject dragObject, Vector2 screenPosition)
    {
        // The proxy is first snapped to the release point so any tween in DragEndDropCard starts
        // from where the card was let go.
        this.dragCardAccessor.gameObject.transform.localPosition = (Vector3)screenPosition;

        // カードドロップ状態のセットアップ
        this.DragEndDropCard(dragObject, screenPosition);
    }

    #endregion

    #region スクロール更新処理

    /// <summary>
    /// スクロールオブジェクトリストが更新されたので表記を更新する。
    /// </summary>
    public void ScrollUpdateObjectDic(Dictionary<int, GameObject> updateObjectDic)
    {
        // SetTexts runs right away while the card images fill in over the following frames.
        StartCoroutine(this.SetChildCardImageUI(updateObjectDic, this.selectCardList));
        this.SetTexts();
    }

    private void Update()
    {
    }
    #endregion

    #region カード編集画面ロジック

    /// <summary>
    /// デッキのカード情報を更新
    /// </summary>
    private void refreshDeckStatus()
    {
        // Rebinds each filled slot to the owned card with the same cardId, so a slot carries the
        // card's current status after the sell or variety modal closes. Find returns null when no
        // owned card has that cardId, leaving the slot with no status.
        foreach (var deckAccess in this.deckAccessorDic.Values)
        {
            if (deckAccess.cardStatus != null)
            {
                var cardId = deckAccess.cardStatus.cardId;
                deckAccess.cardStatus = this.UserCardList.Find((card) => { return card.cardId == cardId; });
            }
        }
    }

    /// <summary>
    /// スクロールエリアのカード更新
    /// </summary>
    private void refreshScrollStatus(bool isPageReset = true)
    {
        // Works on a copy of UserCardList, so filtering and sorting never change the owned list.
        this.selectCardList = new List<CardStatus>();
        this.selectCardList.AddRange(this.UserCardList);

        // 生成モードだったら生成リスト
        if ((ScrollMode)this.modeSwitchButton.Select == ScrollMode.CRAFT)
        {
            // 生成できるカードの一覧を作る
            var craftCardList = new List<CardStatus>();
            // In craft mode a template status is made for every card ID in CardStatusDic, only
            // those with craft above 0 are kept, and each one is added only when no owned card
            // shares its cardId, so owned cards keep their own status.
            foreach (var cardId in CardStatus.CardStatusDic.Keys)
            {
                craftCardList.Add(new CardStatus(cardId, 1, 0, 0, 0, 0));
            }
            craftCardList = craftCardList.FindAll((card) => { return card.craft > 0; });

            // 所持しているリストの中に無ければ追加する
            foreach (var craftCard in craftCardList)
            {
                if (this.selectCardList.Find((card) => { return card.cardId == craftCard.cardId; }) == null)
                {
                    this.selectCardList.Add(craftCard);
                }
            }
        }

        // モードだったら一覧を表示 
        switch ((EditJobMode)this.jobSwitchButton.Select)
        {
            // ALL
            case EditJobMode.ALL:
                // ALL keeps common cards plus the deck's job, NORMAL keeps only the deck's job and
                // COMMON only common cards; cards of other jobs are left out in all three.
                this.selectCardList = this.selectCardList.FindAll((card) => { return card.jobType == JOB_TYPE.COMMON || card.jobType == this.DeckJobType; });
                break;

            // デッキJOB
            case EditJobMode.NORMAL:
                this.selectCardList = this.selectCardList.FindAll((card) => { return card.jobType == this.DeckJobType; });
                break;

            // 共通
            case EditJobMode.COMMON:
                this.selectCardList = this.selectCardList.FindAll((card) => { return card.jobType == JOB_TYPE.COMMON; });
                break;
        }

        // ソートする
        this.selectCardList = SortManager.Sort(this.selectCardList);

        // 最大ページ
        var PageMax = 1 + (this.selectCardList.Count - 1) / 10;

        // ページリセット時は1ページ目に
        var page = this.scrollArea.Page;
        // Pages hold ten cards: PageMax = 1 + (Count - 1) / 10, so 10 cards give 1 page, 11 give
        // 2, and an empty list gives 1 + (-1) / 10 = 1 because integer division truncates toward
        // zero. A kept page is clamped, for example page 3 becomes 2 when 15 cards remain.
        if(isPageReset)
        {
            page = 1;
        }

        // ページが最大ページを超えた場合の調整
        if (page > PageMax)
        {
            page = PageMax;
        }

        this.scrollArea.PageMax = PageMax;
        this.scrollArea.ResetPage(page);
    }

    /// <summary>
    /// ソートボタン押下
    /// </summary>
    private void OnClikSortButton()
    {
        var modal = ModalWindow.ModalObject(this.sortModalPrefab);
        var sortModal = modal.GetComponent<SortModal>();
        sortModal.Init(null, () =>
        {
            // The list is rebuilt, back on page 1, only when the sort modal reports that a sort
            // was run; the modal is closed in either case.
            if (sortModal.GetSortRunFlag())
            {
                this.refreshScrollStatus();
            }
            ModalWindow.SetClose(modal);
        });
    }

    /// <summary>
    /// 戻るボタン押下
    /// </summary>
    public void OnClickBackButton()
    {
        // An empty deck leaves without asking. An edited deck asks whether to save: Yes goes
        // through OnClickOKButton with all its checks, and No leaves without saving the edits.
        if (isCardEmpty())
        {
            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE, true);
        }
        else if (this.isEditDeck())
        {
            ModalWindow.ModalYesNo("確認", "デッキの内容が変更されています.\nこれまでの編集を保存しますか？",
                () => { this.OnClickOKButton(); },
                () => { SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE, true); });
        }
        else
        {
            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE, true);
        }
    }

    /// <summary>
    /// 決定ボタン押下
    /// </summary>
    public void OnClickOKButton()
    {
        // Empty deck: only a confirmation to discard and leave is offered, and No is given no
        // action.
        if (isCardEmpty())
        {
            ModalWindow.ModalYesNo("デッキセット確認", "デッキにカードがセットされていません.\n変更を破棄しますか？", 
                () => { SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE, true); }, null);
        }
        else if (isCardCountError())
        {
            // Any empty slot counts as incomplete; Yes saves the partial deck and then leaves.
            ModalWindow.ModalYesNo("デッキセット確認", "デッキに必要な枚数がセットされていません.\n途中で保存しますか？", 
                () => { 
                        this.DeckSaveDone();
                        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE, true); 
                     }, null);
        }
        else
        {
            // The scene change is requested right after the save starts; SceneEnd waits on
            // isConnect until the reply arrives.
            this.DeckSaveDone();
            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE, true);
        }
    }

    /// <summary>
    /// デッキのカードをセットアップ
    /// </summary>
    private System.Collections.IEnumerator SetUpDeckCards()
    {
        var UserDeckData = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find((data) =>
        {
            return data.deck_id == this.SelectedDeckID;
        });
        // isEditDeck compares against this snapshot of the empty slots, so a deck started from
        // another deck counts as edited; the selected deck's own cards are taken in below.
        this.StartDeckCardIndexList = this.GetDeckCardIndexList();

        // If no deck matches the selected ID, an automatic or starter deck (DeckEditType 1, 2)
        // starts from the first deck of the same job with an ID below 200; a new deck starts empty.
        if (UserDeckData == null && SingletonMonoBehaviour<UserData>.Instance.DeckEditType != 0)
        {
            var UserJobDeckList = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.FindAll((data) =>
            {
                return data.job_id == CardStatus.GetIDJobType(this.DeckJobType) && data.deck_id < 200;
            });

            UserDeckData = UserJobDeckList.FirstOrDefault();
        }

        if (UserDeckData != null)
        {
            this.DeckName = UserDeckData.deck_name;
            var index = 0;
            // Entry i of card_map fills slot key i with the owned card whose index equals the
            // entry; 0, or a number no owned card has, leaves the slot empty. card_map may not
            // have more entries than there are deck slots, since the dictionary lookup throws for
            // a missing key. The text on each covered slot is cleared, and the loop yields a frame
            // after every ten entries.
            foreach (var cardMapNo in UserDeckData.card_map)
            {
                var cardMapIndex = index;
                GameObject deckObject = this.deckArea.dragObjectDic[cardMapIndex];
                deckObject.GetComponent<Text>().text = "";
                if (cardMapNo > 0)
                {
                    var card = UserCardList.Find((userCard) => { return userCard.index == cardMapNo; });
                    if (card != null)
                    {
                        this.deckAccessorDic[deckObject].cardStatus = card;
                        this.deckAccessorDic[deckObject].SetActiveForCardStatus();
                    }
                }
                index++;
                if (index % 10 == 0)
                {
                    yield return null;
                }
            }
            if (UserDeckData.deck_id == this.SelectedDeckID)
            {
                this.StartDeckCardIndexList = this.GetDeckCardIndexList();
            }
        }

        // Tints the two proxies against the loaded deck the same way scroll cards are tinted.
        this.SetUseDeckForScrollCard(this.swapCardAccessor);
        this.SetUseDeckForScrollCard(this.dragCardAccessor);
        yield return null;
    }

    /// <summary>
    /// デッキが編集されているかをチェックする用
    /// </summary>
    private List<int> GetDeckCardIndexList()
    {
        // One entry per deck slot in dragObjectDic's key order, holding the card's index, or 0 for
        // an empty slot; isEditDeck, isCardEmpty and isCardCountError all read this list.
        var list = new List<int>();
        foreach (var index in this.deckArea.dragObjectDic.Keys)
        {
            GameObject deckObject = this.deckArea.dragObjectDic[index];
            CardStatus currentDeckCardStatus = this.deckAccessorDic[deckObject].cardStatus;
            if (currentDeckCardStatus == null)
            {
                list.Add(0);
            }
            else
            {
                list.Add(currentDeckCardStatus.index);
            }
        }

        return list;
    }

    /// <summary>
    /// デッキが編集されているかをチェックする
    /// </summary>
    private bool isEditDeck()
    {
        // Any slot whose index differs from the snapshot counts as an edit, so swapping two cards
        // counts as edited even though the same cards remain.
        var deckIndexList = this.GetDeckCardIndexList();

        // リストサイズが違えばそもそも編集
        if (this.StartDeckCardIndexList.Count != deckIndexList.Count)
        {
            return true;
        }

        for (var i = 0; i < deckIndexList.Count; i++)
        {
            if (this.StartDeckCardIndexList[i] != deckIndexList[i])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 格納されたカードがゼロかを調べる
    /// </summary>
    private bool isCardEmpty()
    {
        // True only when every slot holds 0, and also true when there are no slots at all.
        var deckIndexList = this.GetDeckCardIndexList();
        for (var i = 0; i < deckIndexList.Count; i++)
        {
            if (deckIndexList[i] != 0)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 格納されたカードが10枚未満か
    /// </summary>
    private bool isCardCountError()
    {
        // True as soon as any slot is empty, so a deck with nine of ten slots filled is reported
        // as short.
        var deckIndexList = this.GetDeckCardIndexList();
        for (var i = 0; i < deckIndexList.Count; i++)
        {
            if (deckIndexList[i] == 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// デッキの保存処理
    /// </summary>
    private void DeckSaveDone()
    {
        // isConnect is raised before the request so SceneEnd holds the scene change until one of
        // the two handlers clears it.
        this.isConnect = true;
        Debug.Log("Dec1210 Done!!");

        var indexList = new List<int>();
        // Slots with keys 0 to 9 are read, so the deck area must have those ten keys; an empty
        // slot is sent as 0. The card in slot 0 is sent as leader_id, which is 0 when that slot is
        // empty.
        for (var i = 0; i < 10; i++)
        {
            GameObject deckObject = this.deckArea.dragObjectDic[i];
            CardStatus currentDeckCardStatus = this.deckAccessorDic[deckObject].cardStatus;
            var index = 0;
            if(currentDeckCardStatus != null)
            {
                index = currentDeckCardStatus.index;
            }
            indexList.Add(index);
        }
        var leaderIndex = indexList[0];

        // The request body carries the deck ID, the deck name, the job ID converted from
        // DeckJobType and the slot list, wrapped under node_param.
        var nodeData = new Dictionary<string, object>
        {
            {"code", "dec1210"},
            {"deck_id",this.SelectedDeckID},
            {"name", this.DeckName},
            {"job_id",CardStatus.GetIDJobType(DeckJobType) },
            {"card_map", indexList},
            {"leader_id", leaderIndex }
        };

        var nodeParam = new Dictionary<string, object>
        {
            {"node_param",nodeData }
        };

        SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect_GetAll(ConnectionCode.dec1210, nodeParam,
            (Success) =>
            {
                // On success the returned node_head replaces UserData's Nodehead, and node_data
                // supplies the refreshed deck list and the deck ID to display. On failure only
                // isConnect is cleared, so UserData keeps its old deck list.
                var jsonData = JsonManager.Parse(Success);

                var nodeHeadJson = jsonData["node_head"].ToJson();
                var nodeHeadData = LitJson.JsonMapper.ToObject<NodeHead>(nodeHeadJson);
                SingletonMonoBehaviour<UserData>.Instance.Nodehead = nodeHeadData;

                var userDataJson = jsonData["node_data"].ToJson();
                var userData = LitJson.JsonMapper.ToObject<NodeDataDEC1240>(userDataJson);
                SingletonMonoBehaviour<UserData>.Instance.Userdeckdata = userData.user_deck_data;
                SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID = userData.deck_display;

                this.isConnect = false;
            },
            (Failure) =>
            {
                this.isConnect = false;
            });
    }
    #endregion
}
