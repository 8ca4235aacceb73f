/*
 * Runs a collapsible deck picker. While closed it shows the selected deck; when opened it lists
 * the player's decks in four job tabs of up to four rows each. Init caches the selected deck,
 * groups all decks by the tens of job_id, fills the rows, then pins the selected deck to the top
 * row. Every button goes through ButtonEventAcceptance, which drops new clicks until the running
 * action clears flagBtnEventRun. Picking a different deck sends a server request, stores the new
 * deck ID in UserData unless the result is 3, and then closes; private rooms send extra requests
 * on open and on an unchanged close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DeckSelectModule : MonoBehaviour
{
    //============================================================ 列挙 定義 START

    private enum ButtonType
    {
        /// <summary>
        /// None has no entry in ButtonEventAcceptance's table, so passing it only logs a warning.
        /// </summary>
        None = -1,

        Open,
        Close,
        ChangeViewForFighter,
        ChangeViewForNinjya,
        ChangeViewForElf,
        ChangeViewForPriest,
        DeckSelect
    }

    /// <summary>
    /// Values 0-3 double as indexes into userDeckDataList and match job_id ranges 10-19, 20-29,
    /// 30-39 and 40-49 in that order.
    /// </summary>
    public enum ViewType
    {
        None = -1,

        Fighter,
        Ninjya,
        Elf,
        Priest
    }

    //============================================================ 列挙 定義 END

    //============================================================ SerializeField START

    [SerializeField]
    private GameObject deckSelectModuleRootObject;
    /// <summary>
    /// Title bar that AnimationDeckSelectModule slides between y 0 (closed) and y 68 (open).
    /// </summary>
    [SerializeField]
    private GameObject deckSelectModuleTitleObject;
    [SerializeField]
    private Text txtDeckName;
    [SerializeField]
    private Button btnModeChange;
    [SerializeField]
    private Text txtModeChange;
    [SerializeField]
    private GameObject objBackGround;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private GameObject scrollContent;
    /// <summary>
    /// Four row objects are expected: Setting addresses indexes 0-3 directly and puts the last deck
    /// of a short tab in index 3.
    /// </summary>
    [SerializeField]
    private List<GameObject> deckDataObjectList;
    [SerializeField]
    private Button btnFighterView;
    [SerializeField]
    private Button btnNinjyaView;
    [SerializeField]
    private Button btnElfView;
    [SerializeField]
    private Button btnPriestView;
    /// <summary>
    /// Duration used by both tweens in each open or close.
    /// </summary>
    [SerializeField]
    private float paramAnimationTime;
    [SerializeField]
    private GoEaseType paramAnimationType;

    //============================================================ SerializeField END

    public bool flagBtnEventRun = false;
    /// <summary>
    /// Becomes true only when the open animation finishes, and false after Init or the close
    /// animation. DeckSelect reads it to choose between opening the panel and choosing a deck.
    /// </summary>
    private bool flagOpenOrClose = false;
    private bool flagPrivateRoom = false;
    /// <summary>
    /// Set by Init: openAction runs at the start of Open, and closeAction runs after the close
    /// animation ends.
    /// </summary>
    private System.Action openAction;
    private System.Action closeAction;

    /// <summary>
    /// The deck matching UserData.NowSelectDeckID. Init refreshes it, and so does a successful deck
    /// change; it drives the top row, the closed title and the initial tab.
    /// </summary>
    private UserDeckData nowUserDeckData = new UserDeckData();
    /// <summary>
    /// Four buckets, one per ViewType index, each ordered by deck_id descending.
    /// </summary>
    private List<List<UserDeckData>> userDeckDataList = new List<List<UserDeckData>>();
    /// <summary>
    /// Stays None until SetViewType matches a job_id range; Setting uses it as a bucket index.
    /// </summary>
    private ViewType nowViewType = ViewType.None;

    //============================================================ モジュール関数 START

    /// <summary>
    /// 選択されているユーザデッキデータを返すもの。
    /// </summary>
    /// <returns>選択されているユーザデッキデータ。</returns>
    private UserDeckData GetNowSelectDeckData()
    {
        // Returns the first of the user's decks whose deck_id equals NowSelectDeckID, or Find's
        // default value when none matches.
        return SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(data => data.deck_id == SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID);
    }

    /// <summary>
    /// ユーザーデッキデータリストを取得して並び替えるもの。
    /// </summary>
    private void GetAndSortUserDeckData()
    {
        userDeckDataList.Clear();
        for (int i = 0; i < 4; i++)
        {
            List<UserDeckData> sortList = new List<UserDeckData>();
            // Bucket i takes job_id from i*10+10 up to i*10+19: i=0 gives 10-19 (Fighter) and i=3
            // gives 40-49 (Priest).
            sortList.AddRange(SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.FindAll(data => (data.job_id >= (i * 10) + 10) &&
                                                                                         (data.job_id < (i * 10) + 20)));

            // An ascending sort followed by Reverse leaves the bucket in descending deck_id, e.g.
            // ids 3, 7, 5 become 7, 5, 3.
            sortList.Sort((a, b) => a.deck_id - b.deck_id);
            sortList.Reverse();
            // The list is cleared before the loop, so each Init rebuilds indexes 0-3 from the
            // current decks.
            userDeckDataList.Add(sortList);
        }
    }

    /// <summary>
    /// 選択されているデッキから表示座標を変更するもの。
    /// </summary>
    private void SetViewType()
    {
        // A job_id outside 10-49 leaves nowViewType unchanged.
        if (nowUserDeckData.job_id >= 10 && nowUserDeckData.job_id < 20)
        {
            nowViewType = ViewType.Fighter;
        }
        else if (nowUserDeckData.job_id >= 20 && nowUserDeckData.job_id < 30)
        {
            nowViewType = ViewType.Ninjya;
        }
        else if (nowUserDeckData.job_id >= 30 && nowUserDeckData.job_id < 40)
        {
            nowViewType = ViewType.Elf;
        }
        else if (nowUserDeckData.job_id >= 40 && nowUserDeckData.job_id < 50)
        {
            nowViewType = ViewType.Priest;
        }
    }

    /// <summary>
    /// Lets callers ask whether the panel is fully open.
    /// </summary>
    public bool GetModuleState()
    {
        return flagOpenOrClose;
    }

    //============================================================ モジュール関数 END

    //============================================================ 初期化関数 START

    /// <summary>
    /// 初期化を行うもの。
    /// </summary>
    /// <param name="somePrivateRoom">プライベートルームならtrue、それ以外ならfalse。</param>
    /// <param name="someOpenAction">Open()に実行したい関数を追加するもの。</param>
    /// <param name="someCloseAction">Close()に実行したい関数を追加するもの。</param>
    public void Init(bool somePrivateRoom = false, System.Action someOpenAction = null, System.Action someCloseAction = null)
    {
        flagPrivateRoom = somePrivateRoom;
        openAction = someOpenAction;
        closeAction = someCloseAction;

        // The order matters. nowUserDeckData must be set before SetViewType reads its job_id, and
        // the view type must be set before Setting uses it as an index.
        nowUserDeckData = GetNowSelectDeckData();

        GetAndSortUserDeckData();
        SetViewType();
        SettingTabButtonInteractable();
        // SettingForTop runs after Setting, so while the panel is closed row 0 shows the selected
        // deck rather than the first deck of its tab.
        Setting();
        SettingForTop();
        // Puts the title in its closed form, showing the deck or user name, with the mode button
        // bound to Open.
        SettingTitleObject(false);

        // Listeners are cleared before being added, so calling Init again still leaves one handler
        // per tab.
        btnFighterView.onClick.RemoveAllListeners();
        btnFighterView.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.ChangeViewForFighter));

        btnNinjyaView.onClick.RemoveAllListeners();
        btnNinjyaView.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.ChangeViewForNinjya));

        btnElfView.onClick.RemoveAllListeners();
        btnElfView.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.ChangeViewForElf));

        btnPriestView.onClick.RemoveAllListeners();
        btnPriestView.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.ChangeViewForPriest));

        // Snaps the panel to its closed height of 240 and the title to y 0 without a tween; these
        // are the same end values Close animates to.
        deckSelectModuleRootObject.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 240);
        deckSelectModuleTitleObject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        
        // Clearing flagBtnEventRun lets ButtonEventAcceptance accept clicks again after Init.
        flagOpenOrClose = false;
        flagBtnEventRun = false;
    }

    /// <summary>
    /// Fills the rows from the current tab's bucket. Every select button is hidden first, so any
    /// row that is not filled stays hidden.
    /// </summary>
    private void Setting()
    {
        deckDataObjectList[0].GetComponent<DeckSelectModuleItem>().btnSelect.gameObject.SetActive(false);
        deckDataObjectList[1].GetComponent<DeckSelectModuleItem>().btnSelect.gameObject.SetActive(false);
        deckDataObjectList[2].GetComponent<DeckSelectModuleItem>().btnSelect.gameObject.SetActive(false);
        deckDataObjectList[3].GetComponent<DeckSelectModuleItem>().btnSelect.gameObject.SetActive(false);

        // A bucket with zero decks fills no rows, so all four stay hidden.
        int listCount = userDeckDataList[(int)nowViewType].Count;

        // A single deck goes to row 0 with its handler always bound and no grey-out, skipping the
        // card-count check used for larger buckets.
        if (listCount == 1)
        {
            DeckSelectModuleItem deckSelectModuleItem = deckDataObjectList[0].GetComponent<DeckSelectModuleItem>();
            deckSelectModuleItem.userDeckData = userDeckDataList[(int)nowViewType][0];
            deckSelectModuleItem.txtName.SetText(deckSelectModuleItem.userDeckData.deck_name);
            deckSelectModuleItem.btnSelect.gameObject.SetActive(true);
            deckSelectModuleItem.btnSelect.onClick.RemoveAllListeners();
            // The lambda reads the item's userDeckData when clicked, not when bound, so it sends
            // whatever deck the row holds at that moment.
            deckSelectModuleItem.btnSelect.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.DeckSelect, new object[] { deckSelectModuleItem.userDeckData }));
            deckSelectModuleItem.imgGrayout.gameObject.SetActive(false);
            SettingSprite(ref deckSelectModuleItem.imgIcon, deckSelectModuleItem.userDeckData.job_id);
        }
        else if (listCount > 0)
        {
            // With two or three decks the last one goes to row 3, leaving a middle row hidden: 2
            // decks fill rows 0 and 3, and 3 decks fill rows 0, 1 and 3. With four or more decks,
            // i never equals listCount-1, so rows 0-3 take the first four decks.
            for (int i = 0; i < deckDataObjectList.Count; i++)
            {
                DeckSelectModuleItem deckSelectModuleItem = (i == listCount - 1) ? deckDataObjectList[3].GetComponent<DeckSelectModuleItem>() : deckDataObjectList[i].GetComponent<DeckSelectModuleItem>();

                deckSelectModuleItem.userDeckData = userDeckDataList[(int)nowViewType][i];
                deckSelectModuleItem.txtName.SetText(deckSelectModuleItem.userDeckData.deck_name);
                deckSelectModuleItem.btnSelect.gameObject.SetActive(true);
                deckSelectModuleItem.btnSelect.onClick.RemoveAllListeners();

                // Only a deck whose NowCardNumber() returns 10 gets a click handler. Any other
                // deck is greyed out, and since its listeners were cleared above, its visible
                // button does nothing.
                if (deckSelectModuleItem.userDeckData.NowCardNumber() == 10)
                {
                    deckSelectModuleItem.btnSelect.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.DeckSelect, new object[] { deckSelectModuleItem.userDeckData}));
                    deckSelectModuleItem.imgGrayout.gameObject.SetActive(false);
                }
                else
                {
                    deckSelectModuleItem.imgGrayout.gameObject.SetActive(true);
                }
                SettingSprite(ref deckSelectModuleItem.imgIcon, deckSelectModuleItem.userDeckData.job_id);

                if (i == listCount - 1)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Puts the selected deck in row 0 with a bound handler and no grey-out, whatever its card
    /// count; it leaves the button's active state as Setting set it.
    /// </summary>
    private void SettingForTop()
    {
        DeckSelectModuleItem deckSelectModuleItem = deckDataObjectList[0].GetComponent<DeckSelectModuleItem>();
        deckSelectModuleItem.userDeckData = nowUserDeckData;
        deckSelectModuleItem.txtName.SetText(deckSelectModuleItem.userDeckData.deck_name);
        deckSelectModuleItem.btnSelect.onClick.RemoveAllListeners();
        deckSelectModuleItem.btnSelect.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.DeckSelect, new object[] { deckSelectModuleItem.userDeckData }));       
        deckSelectModuleItem.imgGrayout.gameObject.SetActive(false);
        SettingSprite(ref deckSelectModuleItem.imgIcon, deckSelectModuleItem.userDeckData.job_id);
    }

    /// <summary>
    /// Picks one face icon per job_id tens range; an ID outside 10-49 leaves the image's sprite as
    /// it was.
    /// </summary>
    private void SettingSprite(ref Image someImage, int someJobID)
    {
        if (someJobID >= 10 && someJobID < 20)
        {
            someImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico11");
        }
        else if (someJobID >= 20 && someJobID < 30)
        {
            someImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico21");
        }
        else if (someJobID >= 30 && someJobID < 40)
        {
            someImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico31");
        }
        else if (someJobID >= 40 && someJobID < 50)
        {
            someImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico41");
        }
    }

    /// <summary>
    /// Enables all four tabs, then disables the one for nowViewType so the current tab can't be
    /// pressed; when the type is None, all four stay enabled.
    /// </summary>
    private void SettingTabButtonInteractable()
    {
        btnFighterView.interactable = true;
        btnNinjyaView.interactable = true;
        btnElfView.interactable = true;
        btnPriestView.interactable = true;

        if (nowViewType == ViewType.Fighter)
        {
            btnFighterView.interactable = false;
        }
        else if (nowViewType == ViewType.Ninjya)
        {
            btnNinjyaView.interactable = false;
        }
        else if (nowViewType == ViewType.Elf)
        {
            btnElfView.interactable = false;
        }
        else if (nowViewType == ViewType.Priest)
        {
            btnPriestView.interactable = false;
        }
    }

    /// <summary>
    /// Open / Close に応じてタイトル部分を変更するもの。
    /// </summary>
    /// <param name="someOpneOrClose">Open を表示したいならtrue、Close を表示したいならfalse。</param>
    private void SettingTitleObject(bool someOpneOrClose)
    {
        // Open form: shows the background and turns the mode button into a cancel that calls
        // Close(false).
        if (someOpneOrClose == true)
        {
            objBackGround.SetActive(true);
            btnModeChange.onClick.RemoveAllListeners();
            btnModeChange.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Close, new object[] { false }));
            txtModeChange.SetText("キャンセル");
        }
        else
        {
            // Closed form: the title shows the user name in a private room and the selected deck
            // name otherwise.
            txtDeckName.SetText(flagPrivateRoom ? SingletonMonoBehaviour<UserData>.Instance.UserName : nowUserDeckData.deck_name);
            // A deck name of 13 or more characters drops to font size 24; the private-room user
            // name always uses 32.
            if (flagPrivateRoom == false && txtDeckName.text.Length >= 13)
            {
                txtDeckName.fontSize = 24;
            }
            else
            {
                txtDeckName.fontSize = 32;
            }
            objBackGround.SetActive(false);
            btnModeChange.onClick.RemoveAllListeners();
            btnModeChange.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Open));
            txtModeChange.SetText("デッキ選択");
        }
    }

    /// <summary>
    /// ボタンクリック時に呼ばれ可能かどうかを判断するもの。
    /// </summary>
    /// <param name="someType">対応したボタンクリック時の処理を行うためのType。</param>
    /// <param name="someParams">関数に付随した引数。</param>
    private void ButtonEventAcceptance(ButtonType someType, object[] someParams = null)
    {
        // The table is rebuilt on each call so its lambdas capture this call's someParams. The
        // Close and DeckSelect entries cast someParams[0], so those types need it supplied.
        var funcDic = new Dictionary<ButtonType, System.Action>()
        {
            { ButtonType.Open,                      () => Open() },
            { ButtonType.Close,                     () => Close((bool)someParams[0]) },
            { ButtonType.ChangeViewForFighter,      () => ChangeView(ViewType.Fighter) },
            { ButtonType.ChangeViewForNinjya,       () => ChangeView(ViewType.Ninjya) },
            { ButtonType.ChangeViewForElf,          () => ChangeView(ViewType.Elf) },
            { ButtonType.ChangeViewForPriest,       () => ChangeView(ViewType.Priest) },
            { ButtonType.DeckSelect,                () => DeckSelect((UserDeckData)someParams[0]) },
        };

        if (funcDic.ContainsKey(someType) == true)
        {
            // flagBtnEventRun is set just before the action runs, and each action clears it when
            // it ends: after its tween, or at once in ChangeView. Clicks arriving during a tween
            // or a server request are therefore dropped.
            if (flagBtnEventRun == true)
            {
                Debug.Log(string.Format("DeckSelectModule ： ButtonEventAcceptance ： flagBtnEventRun = ON : You can not run a new button event!!".Yellow()));
                return;
            }

            Debug.Log(string.Format("DeckSelectModule ： ButtonEventAcceptance ： {0}", someType));
            flagBtnEventRun = true;
            funcDic[someType]();
        }
        else
        {
            Debug.LogWarning(string.Format("DeckSelectModule ： ButtonEventAcceptance ： {0} ： Dictionary Key Not Found!!", someType));
        }
    }

    /// <summary>
    /// Open Event。
    /// </summary>
    private void Open()
    {
        // openAction runs before any request is sent or any tween starts.
        if (openAction != null)
        {
            openAction();
        }

        // In a private room, the prm1260 request must answer before the list is refilled and the
        // panel opens.
        if (flagPrivateRoom == true)
        {
            ConnectPrm1260((NodeDataPRM1260 response) =>
            {
                SettingTabButtonInteractable();
                // Setting refills row 0 from the current tab, replacing the selected deck that
                // SettingForTop put there.
                Setting();
                SettingTitleObject(true);
                AnimationDeckSelectModule(true, () =>
                {
                    // The panel is marked open and the click lock released only once both tweens
                    // have finished.
                    flagOpenOrClose = true;
                    flagBtnEventRun = false;
                });
            });
        }
        else
        {
            SettingTabButtonInteractable();
            Setting();
            SettingTitleObject(true);
            AnimationDeckSelectModule(true, () =>
            {
                flagOpenOrClose = true;
                flagBtnEventRun = false;
            });
        }
    }

    /// <summary>
    /// Close Event。
    /// </summary>
    /// <param name="someDeckChange"> デッキを変更したのかどうかによって処理を分けるもの。</param>
    private void Close(bool someDeckChange = true)
    {
        // A private room sends prm1264 only when closing without a deck change: a cancel,
        // re-picking the selected deck, or a result of 3. After a successful change, Close()
        // defaults to true and skips the request.
        if (flagPrivateRoom == true && someDeckChange == false)
        {
            ConnectPrm1264((NodeDataPRM1264 response) =>
            {
                // Recomputes the tab from nowUserDeckData, so the next open starts on the selected
                // deck's job even if another tab was being viewed.
                SetViewType();
                SettingForTop();
                SettingTitleObject(false);
                AnimationDeckSelectModule(false, () =>
                {
                    flagOpenOrClose = false;
                    flagBtnEventRun = false;
                    // closeAction runs last, after both flags are reset.
                    if (closeAction != null)
                    {
                        closeAction();
                    }
                });
            });
        }
        else
        {
            SetViewType();
            SettingForTop();
            SettingTitleObject(false);
            AnimationDeckSelectModule(false, () =>
            {
                flagOpenOrClose = false;
                flagBtnEventRun = false;
                if (closeAction != null)
                {
                    closeAction();
                }
            });
        }
    }

    /// <summary>
    /// デッキ表示座標タブ関数。
    /// </summary>
    /// <param name="someViewType"> 表示座標のType。</param>
    private void ChangeView(ViewType someViewType)
    {
        // Picking the tab already shown changes nothing and only releases the click lock.
        if (nowViewType == someViewType)
        {
            flagBtnEventRun = false;
            return;
        }

        nowViewType = someViewType;
        SettingTabButtonInteractable();
        Setting();
        flagBtnEventRun = false;
    }

    /// <summary>
    /// デッキ表示からデッキを選択したときに呼ばれる関数。Open か Close を切り替えるもの。
    /// </summary>
    /// <param name="someUserDeckData"> 表示されているユーザーデッキデータ。</param>
    private void DeckSelect(UserDeckData someUserDeckData)
    {
        // While closed, a row click opens the panel; while open, it chooses that row's deck.
        if (flagOpenOrClose == true)
        {
            if (flagPrivateRoom == true)
            {
                // Picking the deck that is already selected sends no request and closes as
                // unchanged.
                if (SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID == someUserDeckData.deck_id)
                {
                    Close(false);
                }
                else
                {
                    ConnectPrm1262(someUserDeckData.deck_id, (NodeDataPRM1262 success) =>
                    {
                        // A result of 3 keeps the old selection and closes as unchanged. Any other
                        // result stores the new deck ID, reloads nowUserDeckData, refills the rows
                        // and closes as changed.
                        if(success.result == 3)
                        {
                            Close(false);
                        }
                        else
                        {
                            SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID = someUserDeckData.deck_id;
                            nowUserDeckData = GetNowSelectDeckData();
                            Setting();
                            Close();
                        }
                    });
                }                
            }
            else
            {
                if (SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID == someUserDeckData.deck_id)
                {
                    Close(false);
                }
                else
                {
                    // Outside private rooms the change goes through dec1250, and its response is
                    // handled the same way as prm1262 above.
                    ConnectDec1250(someUserDeckData.deck_id, (NodeDataDEC1250 success) =>
                    {
                        if(success.result == 3)
                        {
                            Close(false);
                        }
                        else
                        {
                            SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID = someUserDeckData.deck_id;
                            nowUserDeckData = GetNowSelectDeckData();
                            Setting();
                            Close();
                        }
                    });
                }                
            }
        }
        else
        {
            Open();
        }
    }

    //============================================================ 初期化関数 END

    //============================================================ Connect関数 START

    private void ConnectDec1250(int someSelectDeckID, Action<NodeDataDEC1250> someSuccessAction)
    {
        // Sends a body of node_param holding the code and deck_id, then hands the typed response
        // to someSuccessAction.
        Dictionary<string, object> nodeparam = new Dictionary<string, object>()
        {
            {"code", "dec1250"},
            {"deck_id", someSelectDeckID } 
        };

        Dictionary<string, object> readBody = new Dictionary<string, object>()
        {
            {"node_param", nodeparam }
        };

        SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<NodeDataDEC1250>(ConnectionCode.dec1250, readBody, (NodeDataDEC1250 Success) =>
        {
            someSuccessAction(Success);
        }, true);
    }

    private void ConnectPrm1260(Action<NodeDataPRM1260> someConnectEndAction = null)
    {
        // Same body shape as the other requests, but with only a code.
        Dictionary<string, object> nodeparam = new Dictionary<string, object>()
        {
            {"code", "prm1260"}
        };

        Dictionary<string, object> readBody = new Dictionary<string, object>()
        {
            {"node_param", nodeparam }
        };

        SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<NodeDataPRM1260>(ConnectionCode.prm1260, readBody, (NodeDataPRM1260 Success) =>
        {
            // The callback is invoked without a null check, so each caller must supply one.
            someConnectEndAction(Success);
        }, true);
    }

    private void ConnectPrm1262(int someSelectDeckID, Action<NodeDataPRM1262> someConnectEndAction = null)
    {
        // Body carries the deck to select in the private room alongside the code.
        Dictionary<string, object> nodeparam = new Dictionary<string, object>()
        {
            {"code", "prm1262"},
            {"deck_id", someSelectDeckID }
        };
        
        Dictionary<string, object> readBody = new Dictionary<string, object>()
        {
            {"node_param", nodeparam }
        };

        SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<NodeDataPRM1262>(ConnectionCode.prm1262, readBody, (NodeDataPRM1262 Success) =>
        {
            someConnectEndAction(Success);
        }, true);
    }

    private void ConnectPrm1264(Action<NodeDataPRM1264> someConnectEndAction = null)
    {
        // Body carries only the code; Close sends this request before an unchanged private-room
        // close.
        Dictionary<string, object> nodeparam = new Dictionary<string, object>()
        {
            {"code", "prm1264"}
        };

        Dictionary<string, object> readBody = new Dictionary<string, object>()
        {
            {"node_param", nodeparam }
        };

        SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<NodeDataPRM1264>(ConnectionCode.prm1264, readBody, (NodeDataPRM1264 Success) =>
        {
            someConnectEndAction(Success);
        }, true);
    }

    //============================================================ Connect関数 END

    //============================================================ 演出関数 START

    private void AnimationDeckSelectModule(bool someOpenOrClose, System.Action someEndAction = null)
    {
        // Both tween callbacks capture these locals. Whichever tween finishes second sees both
        // flags true and runs someEndAction, so the action fires once per call.
        bool flagRootAnim = false;
        bool flagTitleAnim = false;

        // Opening grows the root height from 240 to 585 and moves the title from y 0 to y 68;
        // closing tweens back to 240 and 0.
        if (someOpenOrClose == true)
        {
            // Root Anim
            Go.to(deckSelectModuleRootObject.transform, paramAnimationTime, new GoTweenConfig().sizeDelta(new Vector2(0, 585), false).setEaseType(paramAnimationType).onComplete((AbstractGoTween rootEndAction) =>
            {
                flagRootAnim = true;
                if (flagRootAnim == true && flagTitleAnim == true && someEndAction != null)
                {
                    someEndAction();
                }
            }));

            // Title Anim
            Go.to(deckSelectModuleTitleObject.transform, paramAnimationTime, new GoTweenConfig().anchoredPosition(new Vector2(0, 68), false).setEaseType(paramAnimationType).onComplete((AbstractGoTween titleEndAction) =>
            {
                flagTitleAnim = true;
                if (flagRootAnim == true && flagTitleAnim == true && someEndAction != null)
                {
                    someEndAction();
                }
            }));
        }
        else
        {
            // Root Anim
            Go.to(deckSelectModuleRootObject.transform, paramAnimationTime, new GoTweenConfig().sizeDelta(new Vector2(0, 240), false).setEaseType(paramAnimationType).onComplete((AbstractGoTween rootEndAction) =>
            {
                flagRootAnim = true;
                if (flagRootAnim == true && flagTitleAnim == true && someEndAction != null)
                {
                    someEndAction();
                }
            }));

            // Title Anim
            Go.to(deckSelectModuleTitleObject.transform, paramAnimationTime, new GoTweenConfig().anchoredPosition(new Vector2(0, 0), false).setEaseType(paramAnimationType).onComplete((AbstractGoTween titleEndAction) =>
            {
                flagTitleAnim = true;
                if (flagRootAnim == true && flagTitleAnim == true && someEndAction != null)
                {
                    someEndAction();
                }
            }));
        }
    }

    //============================================================ 演出関数 END
}
