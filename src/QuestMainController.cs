/*
 * Runs the quest map scene: it builds the paged map, lets the player move between pages with a
 * cloud transition, and passes battle results back to the server. SceneStart calls Init, which
 * asks MapRoot to build the pages and, at the same time, sends the qst1110 request. That response
 * runs InitQuestReturn, which branches on UserData.IsClear. It either submits a quest or challenge
 * result (qst1220/chl1220), or shows the end popup and the new-area effect, or opens the challenge
 * list. SceneStart waits until one of these paths sets isInitEnd. Every request sends
 * UserData.QID_OR and increments it on success, and backBtnTypeLst is a stack of open sub-pages
 * that the back button unwinds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using PrideTor;
using UnityEngine.UI;
using SuperStorageSpace;

public partial class QuestMainController : SceneRoot
{
    /// <summary>
    /// Exposed through GetHeader. Its QuestDecklist is refreshed from UserData.Nodehead by
    /// SetHeaderData and by the direct Header.Initalize calls after requests.
    /// </summary>
    [SerializeField]
    private QuestMainController.Header headerObj;
    [SerializeField]
    private Button backBtn;
    [SerializeField]
    private Button challengeBtn;
    [SerializeField]
    private Button diffBtn;
    [SerializeField]
    private Button subEpiBtn;
    [SerializeField]
    private Button leftBtn;
    [SerializeField]
    private Button rightBtn;
    [SerializeField]
    private Image newMapOpenLogoImg;
    [SerializeField]
    private ParticleSystem cloudParticle;
    /// <summary>
    /// Prefab that OpenQstEndPopUp hands to ModalWindow.ModalObject when the last quest has just
    /// been cleared.
    /// </summary>
    [SerializeField]
    private GameObject OBTQstEndAlertPopUp;
    public MapRoot Maproot;
    public GameObject Storycheck;
    public GameObject Playstyleselect;
    public GameObject BattleResult;
    public GameObject ChallengeSelect;
    public GameObject ChallengeQuestSelect;
    public NodeDataQST1220 Nodedataqst1220;
    public NodeDataCHL1220 Nodedatachl1220;
    public SubEpisode Subepisode;
    /// <summary>
    /// Set by SetChallengeQuest and cleared by ShowStoryCheck. The chl1110 response checks it
    /// together with isChallengeBack to decide whether to run StartFadeOut.
    /// </summary>
    public bool IsChallenge;
    /// <summary>
    /// Set by a successful chl1220 response. The next chl1110 response passes it to
    /// ChallengeSelect.Initialize and then resets it, and InitQuestReturn clears it too.
    /// </summary>
    private bool isChallengeOpen;
    /// <summary>
    /// Guard in SetChallengeQuest: once it is true, later calls only set IsChallenge and send no
    /// further chl1110 request.
    /// </summary>
    public bool ChallengeAppear;
    /// <summary>
    /// Replaced as a whole by the qst1110 response, then updated entry by entry from qst1220
    /// results.
    /// </summary>
    public List<BattleRecordList> Battlerecordlist = new List<BattleRecordList>();
    public List<BattleRecordListChallenge> Battlerecordlistchallenge = new List<BattleRecordListChallenge>();
    /// <summary>
    /// Holds the content_id values from qst1110's memory_unread_list. Each response appends to the
    /// list without clearing it first.
    /// </summary>
    public List<int> SubQuestUnReadList = new List<int>();
    /// <summary>
    /// Stack of open sub-pages, with the last element on top. SetBackBtnType pushes a type only if
    /// it is absent, and PushBackBtn pops it.
    /// </summary>
    private List<QuestMainController.BackBtnType> backBtnTypeLst = new List<QuestMainController.BackBtnType>();
    /// <summary>
    /// Shared full-screen overlay used by the fades and effects. Each effect saves the current
    /// color first and writes it back when it finishes.
    /// </summary>
    [SerializeField]
    private Image fadeImg;
    /// <summary>
    /// Map pages keyed by page ID. The code treats the keys as running from 1 to Count, so key
    /// Count is the newest page. Every lookup by NowPageID needs that key to be present.
    /// </summary>
    private Dictionary<int, MapParts> pageMapDic = new Dictionary<int, MapParts>();
    [SerializeField]
    private Text DifficulityButtonText;
    /// <summary>
    /// Set by whichever path finishes setup. SceneStart polls it and then resets it.
    /// </summary>
    private bool isInitEnd;
    /// <summary>
    /// Set after a challenge result screen is shown. The next chl1110 response uses it up to run a
    /// fade-out of the overlay.
    /// </summary>
    private bool isChallengeBack;
    /// <summary>
    /// Set in GetSaveDataOfMapPageID during the map-creation callback. InitQuestReturn reads it in
    /// the IsClear == 3 branch to run the new-area effect.
    /// </summary>
    private bool isLatestMapOpen;
    public QuestMainController.Header GetHeader
    {
        get
        {
            return this.headerObj;
        }
    }
    public int NowPageID { get; set; }
    public Dictionary<int, MapParts> GetPageMapDataDic
    {
        get
        {
            return this.pageMapDic;
        }
    }
    /// <summary>
    /// Init only starts asynchronous work. The loop yields one frame at a time until a completion
    /// path sets isInitEnd, then resets the flag so any later wait starts from false.
    /// </summary>
    public override IEnumerator SceneStart()
    {
        Init();
        while (!isInitEnd)
        {
            yield return null;
        }
        isInitEnd = false;

        yield return null;
    }
    public override IEnumerator SceneEnd()
    {
        // Stores the newest page ID so the next visit can compare against it in
        // GetSaveDataOfMapPageID and spot a newly opened area. It also saves the page being viewed
        // so the map reopens on it.
        SingletonMonoBehaviour<UserData>.Instance.LastMapPageID = this.GetPageMapDataDic[this.GetPageMapDataDic.Values.Count].GetPageID;
        Debug.Log("latestPageID::" + SingletonMonoBehaviour<UserData>.Instance.LastMapPageID);
        EncryptedPlayerPrefs.SetInt("LastSelectPageID", this.NowPageID);
        yield return null;
    }
    private void Awake()
    {
        // Each button gets its handler once, when the object wakes. Everything else in the class
        // only toggles the buttons' visibility.
        this.backBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(this.PushBackBtn));
        this.challengeBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(this.PushChallengeBtn));
        this.diffBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(this.PushDifficulityBtn));
        this.subEpiBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(this.PushSubEpisodeBtn));
        this.leftBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(this.PushMapChangeLeftBtn));
        this.rightBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(this.PushMapChangeRightBtn));
    }

    /// <summary>
    /// Init()
    /// </summary>
    private void Init()
    {
        // The overlay and back button start hidden; the back button reappears when a sub-page
        // opens.
        fadeImg.gameObject.SetActive(false);
        this.backBtn.gameObject.SetActive(false);
        isInitEnd = false;
        isLatestMapOpen = false;
        GetHeader.SettingTitleView("クエスト");

        SetDiffBtnInteractable();

        // Runs after MapRoot finishes building the pages. The saved page is restored first because
        // EndCreateMapRoot indexes the dictionary with NowPageID. Scrolling is then locked both
        // ways, so pages change only through the arrow buttons.
        this.Maproot.CreateMapData(() => 
        {
            this.GetSaveDataOfMapPageID();
            this.EndCreateMapRoot();
            var scrollRect = this.Maproot.GetComponent<ScrollRect>();
            scrollRect.horizontal = false;
            scrollRect.vertical = false;
        });
        // Cleared so no result from an earlier visit is reused; the 1220 responses fill them
        // again.
        Nodedataqst1220 = null;
        Nodedatachl1220 = null;

        // States 0 to 2 mean a battle result is about to be submitted, so the footer is hidden.
        // Only the IsClear == 2 path of the qst1220/chl1220 responses shows it again.
        switch (SingletonMonoBehaviour<UserData>.Instance.IsClear)
        {
            // クエストクリアによる Connect1110 実行時
            case 0:
            case 1:
            case 2:
                SingletonMonoBehaviour<SceneController>.Instance.Footer.gameObject.SetActive(false);
                break;
        }

        // Sent while the map is still being built. Its response continues setup in
        // InitQuestReturn.
        ConnectQst1110();

    }

    /// <summary>
    /// マップ画面で一番最後に選択したページIDを取得する
    /// </summary>
    private void GetSaveDataOfMapPageID()
    {
        // A value of 0 is treated below as meaning no page has been saved yet.
        NowPageID = EncryptedPlayerPrefs.GetInt("LastSelectPageID");

        // Because keys run from 1 to Count, this is the ID of the newest page.
        var latestPageID = this.GetPageMapDataDic[this.GetPageMapDataDic.Values.Count].GetPageID;
        // A new area is reported when a prior page was recorded, the return state is 3, and the
        // newest page ID now exceeds it; InitQuestReturn then plays the new-area effect.
        if (SingletonMonoBehaviour<UserData>.Instance.LastMapPageID != 0 && SingletonMonoBehaviour<UserData>.Instance.IsClear == 3 && latestPageID > SingletonMonoBehaviour<UserData>.Instance.LastMapPageID)
        {
            Debug.Log("新エリア開放！::" + latestPageID);
            isLatestMapOpen = true;
        }

        // Example: on a first visit with NowPageID 0 and four pages, NowPageID becomes the ID of
        // the page at key 4, and that ID is saved.
        if (NowPageID == 0)
        {
            NowPageID = this.GetPageMapDataDic[this.GetPageMapDataDic.Values.Count].GetPageID;
            EncryptedPlayerPrefs.SetInt("LastSelectPageID", NowPageID);
        }
    }

    /// <summary>
    /// クエスト終了後のInit
    /// </summary>
    public void InitQuestReturn()
    {
        // Reached from the qst1110 response. States 0 to 2 submit the last battle: qst1220 when
        // LastClearChallengeID is 0, chl1220 otherwise. State 3 ends setup, shows the end popup if
        // it is due, and may play the new-area effect. A pending AppearChallengeMode opens the
        // challenge list, and any other state just ends setup.
        isChallengeOpen = false;
        GetHeader.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);
        Debug.Log("IsClear::" + SingletonMonoBehaviour<UserData>.Instance.IsClear);
        DifficulityButtonText.text = SingletonMonoBehaviour<UserData>.Instance.IsHard ? "Hard" : "Normal";
        int isClear = SingletonMonoBehaviour<UserData>.Instance.IsClear;
        if (isClear == 0 || isClear == 1 || isClear == 2)
        {
            // The map buttons stay hidden while the result request and the result screen run.
            SetBtnActive(false);
            if (SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID == 0) {
                // isClear is sent on as the request's win value.
                ConnectQst1220(isClear);
            } else {
                ConnectChl1220(isClear);
            }
        }
        else if (SingletonMonoBehaviour<UserData>.Instance.IsClear == 3)
        {
            // Setup ends here at once; the popup and the effect run afterwards as coroutines.
            isInitEnd = true;

            StartQstEndPopUp();

            if (isLatestMapOpen)
            {
                // This callback runs from the cloud transition while the screen is covered. It
                // swaps the current page for the newest one, and because that is the last page,
                // right is hidden and left is shown.
                StartOpenLatestMapEff(() => 
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se103");
                    GetPageMapDataDic[NowPageID].gameObject.SetActive(false);
                    NowPageID = GetPageMapDataDic[GetPageMapDataDic.Values.Count].GetPageID;
                    GetPageMapDataDic[NowPageID].gameObject.SetActive(true);
                    leftBtn.gameObject.SetActive(true);
                    rightBtn.gameObject.SetActive(false);
                });
            }
        }
        else if (SingletonMonoBehaviour<UserData>.Instance.AppearChallengeMode) {
            SetBtnActive(false);
            // Cleared before the request so the flag opens the challenge list only once.
            SingletonMonoBehaviour<UserData>.Instance.AppearChallengeMode = false;
            SetChallengeQuest();
        }
        else
        {
            isInitEnd = true;
        }
    }

    /// <summary>
    /// Shows or hides the challenge, difficulty and arrow buttons, then hides any arrow that would
    /// go past an end. Example with three pages and active true: NowPageID 3 hides right, 1 hides
    /// left, and 2 keeps both.
    /// </summary>
    private void SetBtnActive(bool active)
    {
        this.challengeBtn.gameObject.SetActive(active);
        this.diffBtn.gameObject.SetActive(active);
        this.leftBtn.gameObject.SetActive(active);
        this.rightBtn.gameObject.SetActive(active);

        if (NowPageID >= this.GetPageMapDataDic.Count)
        {
            this.rightBtn.gameObject.SetActive(false);
        }


        if (NowPageID <= 1)
        {
            this.leftBtn.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// ChallengeBtn押した時
    /// </summary>
    private void PushChallengeBtn()
    {
        SetChallengeQuest();
    }

    /// <summary>
    /// DifficulityBtn押した時
    /// </summary>
    private void PushDifficulityBtn()
    {
        if (SingletonMonoBehaviour<UserData>.Instance.IsHard)
        {
            SingletonMonoBehaviour<UserData>.Instance.IsHard = false;
            DifficulityButtonText.text = "Normal";
        }
        else
        {
            SingletonMonoBehaviour<UserData>.Instance.IsHard = true;
            DifficulityButtonText.text = "Hard";
        }
        // NowPageID is captured so the rebuilt map reopens on the same page. EndCreateMapRoot then
        // needs that ID to exist in the rebuilt dictionary.
        int temp = NowPageID;

        Maproot.CreateMapData(() =>
        {
            NowPageID = temp;
            EndCreateMapRoot();
        });
    }

    /// <summary>
    /// PushSubEpisodeBtn
    /// </summary>
    private void PushSubEpisodeBtn()
    {
        // Hides the map buttons and shows the back button before the sub-episode view is built.
        SetBtnActive(false);
        this.backBtn.gameObject.SetActive(true);
        Subepisode.gameObject.SetActive(true);
        Subepisode.GetComponent<SubEpisode>().CreateRoot();
    }

    /// <summary>
    /// SetDiffBtnInteractable
    /// </summary>
    private void SetDiffBtnInteractable()
    {
        diffBtn.interactable = false;
    }

    /// <summary>
    /// 左ボタン押した時
    /// </summary>
    private void PushMapChangeLeftBtn()
    {
        // With a single page there is nowhere to go, and page 1 is the first page.
        if (this.GetPageMapDataDic.Count <= 1)
        {
            return;
        }

        if (NowPageID <= 1)
        {
            return;
        }

        // The page switch runs inside the callback, about one second in while the overlay is
        // white, so NowPageID changes only then. After a move left there is a later page, so right
        // is shown again.
        StartCloudParticleEff(() =>
        {
            this.GetPageMapDataDic[NowPageID].gameObject.SetActive(false);
            --NowPageID;
            this.GetPageMapDataDic[NowPageID].gameObject.SetActive(true);

            if (NowPageID <= 1)
            {
                this.leftBtn.gameObject.SetActive(false);
            }

            if (!this.rightBtn.gameObject.activeSelf)
            {
                this.rightBtn.gameObject.SetActive(true);
            }
        });

    }
    /// <summary>
    /// 右ボタン押した時
    /// </summary>
    private void PushMapChangeRightBtn()
    {
        if (this.GetPageMapDataDic.Count <= 1)
        {
            return;
        }

        // Page Count is the last page under the 1..Count key convention.
        if (NowPageID >= this.GetPageMapDataDic.Count)
        {
            return;
        }

        // Mirrors the left move: the switch happens while the screen is covered, and left is shown
        // again afterwards because an earlier page now exists.
        StartCloudParticleEff(() =>
        {
            this.GetPageMapDataDic[NowPageID].gameObject.SetActive(false);
            ++NowPageID;
            this.GetPageMapDataDic[NowPageID].gameObject.SetActive(true);

            if (NowPageID >= this.GetPageMapDataDic.Count)
            {
                this.rightBtn.gameObject.SetActive(false);
            }

            if (!this.leftBtn.gameObject.activeSelf)
            {
                this.leftBtn.gameObject.SetActive(true);
            }
        });

    }

    /// <summary>
    /// Shows both arrows only when there is more than one page, hides whichever arrow points past
    /// an end, and activates the current page. Example: one page hides both arrows; five pages with
    /// NowPageID 5 leaves only left. A missing NowPageID key throws KeyNotFoundException.
    /// </summary>
    private void EndCreateMapRoot()
    {
        var isActive = this.GetPageMapDataDic.Count <= 1 ? false : true;
        this.leftBtn.gameObject.SetActive(isActive);
        this.rightBtn.gameObject.SetActive(isActive);

        if (NowPageID >= this.GetPageMapDataDic.Count)
        {
            this.rightBtn.gameObject.SetActive(false);
        }


        if (NowPageID <= 1)
        {
            this.leftBtn.gameObject.SetActive(false);
        }

        this.GetPageMapDataDic[NowPageID].gameObject.SetActive(true);
    }

    /// <summary>
    /// 戻るボタン押した時
    /// </summary>
    private void PushBackBtn()
    {
        // Takes the top entry. On an empty stack the index is -1 and the read throws
        // ArgumentOutOfRangeException. Example: stack [QuestSelect, QuestChalenge] hides
        // Playstyleselect, leaving [QuestSelect], then shows Storycheck again with its title.
        var backBtnType = this.backBtnTypeLst[this.backBtnTypeLst.Count - 1];

        this.SetPageActive(backBtnType, false);

        // Remove drops the first match. SetBackBtnType never stores a type twice, so that match is
        // the top entry.
        this.backBtnTypeLst.Remove(backBtnType);

        // With the last sub-page closed, the view returns to the map with the default title and
        // map buttons.
        if (this.backBtnTypeLst.Count <= 0)
        {
            this.backBtn.gameObject.SetActive(false);

            GetHeader.SettingTitleView("クエスト");
            SetBtnActive(true);
            return;
        }

        backBtnType = this.backBtnTypeLst[this.backBtnTypeLst.Count - 1];

        this.SetPageActive(backBtnType, true);
        this.SetHeaderTitleName(backBtnType);
    }

    public void SetBackBtnType(QuestMainController.BackBtnType nowType)
    {
        // A type already on the stack is ignored, and the title is left unchanged in that case.
        if (!this.backBtnTypeLst.Contains(nowType))
        {
            this.backBtnTypeLst.Add(nowType);
            this.SetHeaderTitleName(nowType);
        }
    }

    private void SetHeaderTitleName(QuestMainController.BackBtnType nowType)
    {
        // Any type not listed leaves the title empty. ChallengeQuestLst and QuestSelect share the
        // same title.
        var headerName = string.Empty;

        switch (nowType)
        {
            case QuestMainController.BackBtnType.None:
                headerName = "クエスト";
                break;

            case QuestMainController.BackBtnType.ChallengeQuestSelect:
                headerName = "チャレンジ";
                break;

            case QuestMainController.BackBtnType.ChallengeQuestLst:
                headerName = "クエストバトル選択";
                break;

            case QuestMainController.BackBtnType.QuestSelect:
                headerName = "クエストバトル選択";
                break;

            case QuestMainController.BackBtnType.QuestChalenge:
                headerName = "デッキ選択";
                break;

            case QuestMainController.BackBtnType.SubEpisode:
                headerName = "真世界の記憶";
                break;
        }

        this.GetHeader.SettingTitleView(headerName);
    }

    private void SetPageActive(QuestMainController.BackBtnType nowType, bool active)
    {
        // None hides the back button whatever active is. Every other type toggles its own page
        // object, with ChallengeQuestLst mapped to the ChallengeQuestSelect object.
        switch (nowType)
        {
            case QuestMainController.BackBtnType.None:
                this.backBtn.gameObject.SetActive(false);
                break;

            case QuestMainController.BackBtnType.ChallengeQuestSelect:
                this.ChallengeSelect.SetActive(active);
                break;

            case QuestMainController.BackBtnType.ChallengeQuestLst:
                this.ChallengeQuestSelect.SetActive(active);
                break;

            case QuestMainController.BackBtnType.QuestSelect:
                this.Storycheck.SetActive(active);
                break;

            case QuestMainController.BackBtnType.QuestChalenge:
                this.Playstyleselect.SetActive(active);
                break;

            case QuestMainController.BackBtnType.SubEpisode:
                Subepisode.gameObject.SetActive(active);
                break;
        }
    }

    private void SetHeaderData()
    {
        GetHeader.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);
    }

    /// <summary>
    /// header
    /// </summary>
    [System.Serializable]
    public class Header
    {
        [SerializeField]
        private QuestDecklist header;

        // 今の行動力 (LP回復の後も最新の値)
        public int nowLp
        {
            // Read from UserData on each access, so it reflects later updates to Nodehead.
            get { return SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point; }
        }

        /// <summary>
        /// Initalize
        /// </summary>
        /// <param name="_data"></param>
        public void Initalize(NodeHead _data, string titletext)
        {
            this.header.Initalize(_data);
        }

        /// <summary>
        /// SettingTitleView
        /// </summary>
        /// <param name="title"></param>
        public void SettingTitleView(string title)
        {
        }
    }

    private void SetFooterBtnInteractable(bool isStop)
    {
        // Passing true stops the footer buttons and false restores them. The effects pass true
        // when they start and false when they end or are cancelled.
        SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().flagFooterButtonStop = isStop;
    }


    // 汎用

    /// <summary>
    /// StartFadeOut
    /// </summary>
    /// <param name="delay"></param>
    /// <param name="endCallBack"></param>
    public void StartFadeOut(float delay = 0.0f, System.Action endCallBack = null)
    {
        StartCoroutine(FadeOut(delay, endCallBack));
    }

    /// <summary>
    /// FadeOut
    /// </summary>
    /// <param name="delay"></param>
    /// <param name="endCallBack"></param>
    /// <returns></returns>
    private IEnumerator FadeOut(float delay, System.Action endCallBack)
    {
        // Starts opaque and lowers alpha by 0.1 roughly every 0.01 s, so the overlay clears in
        // about ten steps. In the step where alpha reaches 0 or below, the overlay is hidden, the
        // callback runs, and the loop ends.
        yield return new WaitForSeconds(delay);
        fadeImg.gameObject.SetActive(true);
        fadeImg.color = new Color(fadeImg.color.r, fadeImg.color.g, fadeImg.color.b, 1f);

        while (fadeImg.color.a > 0.0f)
        {
            yield return new WaitForSeconds(0.01f);
            var alphaOR = fadeImg.color.a;
            fadeImg.color = new Color(fadeImg.color.r, fadeImg.color.g, fadeImg.color.b, fadeImg.color.a - 0.1f);

            if (fadeImg.color.a <= 0.0f)
            {
                fadeImg.gameObject.SetActive(false);

                if (endCallBack != null)
                {
                    endCallBack();
                }
            }
        }
    }

    /// <summary>
    /// StartFadeIn
    /// </summary>
    /// <param name="endCallBack"></param>
    public void StartFadeIn(System.Action endCallBack = null)
    {
        StartCoroutine(FadeIn(endCallBack));
    }

    /// <summary>
    /// FadeIn
    /// </summary>
    /// <param name="endCallBack"></param>
    /// <returns></returns>
    private IEnumerator FadeIn(System.Action endCallBack)
    {
        // Mirror of FadeOut: alpha rises by 0.1 per step from 0, and the callback runs once it
        // reaches 1. The overlay stays visible afterwards.
        fadeImg.gameObject.SetActive(true);
        fadeImg.color = new Color(fadeImg.color.r, fadeImg.color.g, fadeImg.color.b, 0f);

        while (fadeImg.color.a < 1.0f)
        {
            yield return new WaitForSeconds(0.01f);
            var alphaOR = fadeImg.color.a;
            fadeImg.color = new Color(fadeImg.color.r, fadeImg.color.g, fadeImg.color.b, fadeImg.color.a + 0.1f);

            if (fadeImg.color.a >= 1.0f)
            {
                if (endCallBack != null)
                {
                    endCallBack();
                }
            }
        }
    }

    /// <summary>
    /// GetEpisodeNumber
    /// </summary>
    /// <param name="origin"></param>
    /// <returns></returns>
    public string GetEpisodeNumber(string origin)
    {
        // Splits on the full-width slash, keeps the text before it, and drops the first three
        // characters. Example: "EP.12／Title" gives "EP.12" and then "12". With no slash the result
        // is empty, and a prefix shorter than three characters makes Substring throw.
        string number = string.Empty;
        int index = origin.IndexOf("／");
        if (index >= 0)
        {
            number = origin.Substring(0, index);
            return number.Substring(3);
        }
        return number;
    }

    /// <summary>
    /// GetEpisodeText
    /// </summary>
    /// <param name="origin"></param>
    /// <returns></returns>
    public string GetEpisodeText(string origin)
    {
        // Example: "EP.12／Title" gives "Title"; with no slash the whole string comes back
        // unchanged.
        int index = origin.IndexOf("／");
        if (index >= 0)
        {
            return origin.Substring(index + 1);
        }
        return origin;
    }

    /// <summary>
    /// ShowStoryCheck
    /// </summary>
    /// <param name="symbolid"></param>
    public void ShowStoryCheck(int symbolid)
    {
        // Opens the quest-selection page for a map symbol in story mode, after hiding the map
        // buttons and clearing IsChallenge.
        this.SetBtnActive(false);
        this.backBtn.gameObject.SetActive(true);
        this.IsChallenge = false;
        Storycheck.SetActive(true);
        Storycheck.GetComponent<StoryCheck>().Init(symbolid, this);
    }

    /// <summary>
    /// SetChallengeQuest
    /// </summary>
    public void SetChallengeQuest()
    {
        // IsChallenge is set on every call, but the chl1110 request goes out only the first time.
        IsChallenge = true;

        if (!ChallengeAppear)
        {
            ChallengeAppear = true;
            ConnectChl1110();
        }
    }



    // 演出系メソッド

    /// <summary>
    /// 新エリア解放演出
    /// </summary>
    /// <param name="endCallBack"></param>
    private void StartOpenLatestMapEff(System.Action endCallBack)
    {
        StartCoroutine(PlayOpenLatestMapEff(endCallBack));
    }

    /// <summary>
    /// PlayOpenLatestMapEff
    /// </summary>
    /// <param name="endCallBack"></param>
    /// <returns></returns>
    private IEnumerator PlayOpenLatestMapEff(System.Action endCallBack)
    {
        // アラート表示の間、フッター機能を止める
        SetFooterBtnInteractable(true);

        // A nearly transparent overlay (alpha 3/255) is shown for half a second before the star
        // effect, whose object is shrunk to scale 0.01. The logo coroutine is started rather than
        // awaited, so this coroutine ends right after starting it.
        var defaultFadeColor = this.fadeImg.color;
        fadeImg.color = new Color(defaultFadeColor.r, defaultFadeColor.g, defaultFadeColor.b, 3f / 255f);
        fadeImg.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        EffectController.removeInstance();

        // 星エフェクト
        GameObject effect = EffectController.Instance.PlayEffect("effect320", 1, 0.0f, new Vector3(0, 0, 0));
        effect.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        StartCoroutine(PlayNewMapOpenLogoEff(endCallBack));
    }

    /// <summary>
    /// PlayNewMapOpenLogoEff
    /// </summary>
    /// <param name="endCallBack"></param>
    /// <returns></returns>
    private IEnumerator PlayNewMapOpenLogoEff(System.Action endCallBack)
    {
        // アラート表示の間、フッター機能を止める
        SetFooterBtnInteractable(true);

        // The logo turns white over 0.3 s and scales to 1 over 0.2 s, both starting together. The
        // completion handler destroys the flow and clears the local variable.
        newMapOpenLogoImg.gameObject.SetActive(true);

        var defaultFadeColor = this.fadeImg.color;
        this.fadeImg.color = new Color(defaultFadeColor.r, defaultFadeColor.g, defaultFadeColor.b, 0.5f);
        this.fadeImg.gameObject.SetActive(true);

        GoTweenFlow tween = new GoTweenFlow();
        tween.insert(0.0f, new GoTween(this.newMapOpenLogoImg, 0.3f, new GoTweenConfig().colorProp("color", Color.white)))
            .insert(0.0f, new GoTween(this.newMapOpenLogoImg.transform, 0.2f, new GoTweenConfig().scale(1f)))
            .setOnCompleteHandler(cmp =>
        {
            if (tween != null)
            {
                tween.destroy();
                tween = null;
            }
        });
        tween.play();

        // Yielding a bool value pauses for one frame; the half-second wait comes after it.
        yield return tween != null;
        yield return new WaitForSeconds(0.5f);

        // Moves the logo up to local y 350 over 0.2 s, matching the wait that follows.
        Go.to(this.newMapOpenLogoImg.transform, 0.2f, new GoTweenConfig().localPosition(new Vector3(0f, 350f)));
        yield return new WaitForSeconds(0.2f);

        // OK runs the cloud transition, which calls endCallBack mid-effect and restores the footer
        // at its end. Cancel restores the footer directly.
        var modalObj = ModalWindow.ModalOkCancel(
            "新エリアが解放されました",
            "次のエリアに移動しますか？",
            () =>
            {
                this.StartCloudParticleEff(endCallBack);
            },
            () =>
            {
                // フッター機能を戻す
                SetFooterBtnInteractable(false);
            }
        );

        // Passing false keeps the logo's local position, rotation and scale, so it keeps its
        // offset inside the modal.
        this.newMapOpenLogoImg.transform.SetParent(modalObj.transform, false);

        // The overlay fades to clear over 0.2 s, then is hidden and given back its saved color.
        Go.to(this.fadeImg, 0.2f, new GoTweenConfig()
            .colorProp("color", Color.clear).onComplete(cmp =>
            {
                this.fadeImg.gameObject.SetActive(false);
                this.fadeImg.color = defaultFadeColor;
            }));
    }


    /// <summary>
    /// StartCloudParticleEff
    /// </summary>
    private void StartCloudParticleEff(System.Action endCallBack)
    {
        StartCoroutine(PlayCloudParticleEff(endCallBack));
    }

    /// <summary>
    /// PlayCloudParticleEff
    /// </summary>
    /// <param name="endCallBack"></param>
    /// <returns></returns>
    private IEnumerator PlayCloudParticleEff(System.Action endCallBack)
    {
        // Timeline: the overlay fades from clear to white over 0.5 s while the clouds play. At 1 s
        // the particles pause and endCallBack runs with the screen covered. At 2 s the particles
        // resume and the overlay fades out over 0.5 s, after which its color is restored and the
        // footer is re-enabled.
        var defaultFadeColor = this.fadeImg.color;

        this.fadeImg.color = Color.clear;
        this.fadeImg.gameObject.SetActive(true);

        Go.to(this.fadeImg, 0.5f, new GoTweenConfig()
            .colorProp("color", Color.white));

        this.cloudParticle.Play();
        yield return new WaitForSeconds(1.0f);
        this.cloudParticle.Pause();

        if (endCallBack != null)
        {
            endCallBack();
        }

        yield return new WaitForSeconds(1.0f);
        this.cloudParticle.Play();

        Go.to(this.fadeImg, 0.5f, new GoTweenConfig()
            .colorProp("color", Color.clear).onComplete(cmp =>
            {
                this.fadeImg.gameObject.SetActive(false);
                this.fadeImg.color = defaultFadeColor;
                SetFooterBtnInteractable(false);
            }));
    }

    /// <summary>
    /// QstEndPopUp設定
    /// </summary>
    private void StartQstEndPopUp()
    {
        // クエスト解放最深部
        int lastQuestID = QUESTSTATUS.QuestDic[QUESTSTATUS.QuestDic.Values.Count].QUEST_ID;

        // lastQuestID is the QUEST_ID at key Count of QuestDic, the last entry under 1..Count
        // keys. Example: if that ID is 500, the popup appears only when ClearQuestID is at least
        // 500 and the quest just cleared is 500 itself.
        if ((SingletonMonoBehaviour<UserData>.Instance.ClearQuestID >= lastQuestID) &&
            (SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID == lastQuestID))
        {
            StartCoroutine(OpenQstEndPopUp());
        }
    }

    /// <summary>
    /// OpenEndPopUpDone
    /// </summary>
    private IEnumerator OpenQstEndPopUp()
    {
        // Stops the footer and shows the near-transparent overlay for 0.3 s before the popup.
        // Closing the popup hides the overlay, restores its color and re-enables the footer.
        SetFooterBtnInteractable(true);
        var defaultFadeColor = this.fadeImg.color;
        fadeImg.color = new Color(defaultFadeColor.r, defaultFadeColor.g, defaultFadeColor.b, 3f / 255f);
        fadeImg.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.3f);

        // ポップアップ
        ModalWindow.ModalObject(OBTQstEndAlertPopUp, "OBTQuestEndAlertPopuUp", "BG", "CloseBtn", () => 
        {
            this.fadeImg.gameObject.SetActive(false);
            this.fadeImg.color = defaultFadeColor;
            SetFooterBtnInteractable(false);
        });
    }

    /// <summary>
    /// クエスト情報画面への遷移
    /// </summary>
    private void ConnectQst1110()
    {
        Debug.Log("QST1110 Done!!");

        // Each request nests its fields under node_param. sid is read from EncryptedPlayerPrefs
        // under the key named by UserData.PlayerPrefsKey, and qid is the current QID_OR counter.
        var code = "qst1110";
        var sid = EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey);
        var guid = SingletonMonoBehaviour<UserData>.Instance.UserID;
        var lid = SingletonMonoBehaviour<UserData>.Instance.LoginID;
        var qid = SingletonMonoBehaviour<UserData>.Instance.QID_OR; //queue_idを足していく

        var nodeData = new Dictionary<string, object>()
        {
            { "code", code},
            { "sid", sid},
            { "guid", guid},
            { "lid", lid},
            { "qid", qid}
        };

        var requestData = new Dictionary<string, object>()
        {
            { "node_param", nodeData},
        };

        // On success QID_OR goes up so the next request carries the next value. The records are
        // replaced and the unread IDs appended before InitQuestReturn continues setup.
        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataQST1110>(ConnectionCode.qst1110, requestData,
            (Success) =>
            {
                //成功したときの処理
                //queue_idの値の更新
                SingletonMonoBehaviour<UserData>.Instance.QID_OR++;

                var nodedata = Success;
                this.Battlerecordlist = nodedata.battle_record_list;

                foreach (var data in nodedata.memory_unread_list)
                {
                    this.SubQuestUnReadList.Add(data.content_id);
                }

                InitQuestReturn();
            },
            true
        );
    }

    /// <summary>
    /// ConnectQst1210
    /// </summary>
    public void ConnectQst1210(int deckID, int questID, SelectQuestMode gamemode, int storyindex = -1)
    {
        // difficulty_id is 1 when IsHard is set and 0 otherwise. Story mode stores the cleared
        // quest ID, the story index (default -1) and a flag, then loads story playback. Battle
        // mode keeps the raw response in DataFromQst1210 and loads the battle scene as VSCPU. Any
        // other mode only increments QID_OR.
        Debug.Log("QST1210 Done!!");

        var code = "qst1210";
        var sid = EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey);
        var guid = SingletonMonoBehaviour<UserData>.Instance.UserID;
        var lid = SingletonMonoBehaviour<UserData>.Instance.LoginID;
        var deckId = deckID;                        // 選択したデッキID
        var qid = SingletonMonoBehaviour<UserData>.Instance.QID_OR;//queue_idを足していく
        var questId = questID;
        var difficultyid = 0;//難易度ID=>0 = ノーマル・1 = ハード

        if (SingletonMonoBehaviour<UserData>.Instance.IsHard)
        {
            difficultyid = 1;
        }

        var nodeData = new Dictionary<string, object>()
        {
            { "code", code},
            { "sid", sid},
            { "guid", guid},
            { "lid", lid},
            { "deck_id", deckId},
            { "qid", qid},
            { "quest_id", questId},
            { "difficulty_id", difficultyid}
        };

        var requestData = new Dictionary<string, object>()
        {
            { "node_param", nodeData},
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect_GetAll(ConnectionCode.qst1210, requestData,
            (Success) =>
            {
                //成功したときの処理
                //queue_idの値の更新
                SingletonMonoBehaviour<UserData>.Instance.QID_OR++;

                if (gamemode == SelectQuestMode.Story)
                {
                    // クリアしたクエストIDの保存
                    SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID = questID;

                    // クエストからStoryPlaybackへ移動するフラグ
                    SingletonMonoBehaviour<UserData>.Instance.FromQuestMode = true;

                    SingletonMonoBehaviour<UserData>.Instance.StoryIndex = storyindex;

                    SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.STORYPLAYBACK);
                }
                else if (gamemode == SelectQuestMode.Battle)
                {
                    SingletonMonoBehaviour<UserData>.Instance.DataFromQst1210 = Success;
                    SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.VSCPU;

                    SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.BATTLE);
                }
            }, 
            true
        );
    }


    /// <summary>
    /// Submits a quest battle result. win carries the IsClear value of 0, 1 or 2 from
    /// InitQuestReturn, along with the stored battle log and the input and action arrays.
    /// </summary>
    private void ConnectQst1220(int cleardata)
    {
        Debug.Log("QST1220 Done!!");

        var code = "qst1220";
        var sid = EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey);
        var guid = SingletonMonoBehaviour<UserData>.Instance.UserID;
        var lid = SingletonMonoBehaviour<UserData>.Instance.LoginID;
        var qid = SingletonMonoBehaviour<UserData>.Instance.QID_OR;//queue_idを足していく
        var win = cleardata;//勝ち負け結果
        var battlelog = SingletonMonoBehaviour<UserData>.Instance.BattleLog;//バトルログ情報
        var inputarraydata = SingletonMonoBehaviour<UserData>.Instance.BattleInputarray;
        var actarraydata = SingletonMonoBehaviour<UserData>.Instance.BattleActarray;

        var nodeData = new Dictionary<string, object>()
        {
            { "code", code},
            { "sid", sid},
            { "guid", guid},
            { "lid", lid},
            { "qid", qid},
            { "win", win},
            { "battle_log", battlelog},
            { "inputarray",inputarraydata},
            { "actarray",actarraydata},
        };

        var requestData = new Dictionary<string, object>()
        {
            { "node_param", nodeData},
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataQST1220>(ConnectionCode.qst1220, requestData,
            (Success) =>
            {
                //成功したときの処理
                //queue_idの値の更新
                SingletonMonoBehaviour<UserData>.Instance.QID_OR++;

                SetHeaderData();
                this.Nodedataqst1220 = Success;

                // State 2 goes straight back to the map. The footer is shown, the selection page
                // is reopened, and the challenge ID is reset. IsClear becomes -1, which matches
                // none of InitQuestReturn's result branches.
                if (SingletonMonoBehaviour<UserData>.Instance.IsClear == 2)
                {
                    //BattleResultから戻る
                    SingletonMonoBehaviour<SceneController>.Instance.Footer.gameObject.SetActive(true);

                    if (SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID == 0)
                    {
                        ShowStoryCheck(SingletonMonoBehaviour<UserData>.Instance.SelectedSymbolID);
                    }
                    SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID = 0;
                    GetHeader.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);

                    SingletonMonoBehaviour<UserData>.Instance.IsClear = -1;

                }
                else
                {
                    // States 0 and 1 show the result screen. The cleared quest ID is stored in the
                    // hard or normal slot according to IsHard.
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se104");

                    if (SingletonMonoBehaviour<UserData>.Instance.IsHard)
                    {
                        SingletonMonoBehaviour<UserData>.Instance.ClearQuestIDHard = this.Nodedataqst1220.clear_quest_id;
                    }
                    else
                    {
                        SingletonMonoBehaviour<UserData>.Instance.ClearQuestID = this.Nodedataqst1220.clear_quest_id;
                    }

                    SetDiffBtnInteractable();
                    var battlerecordlist = this.Nodedataqst1220.battle_record_list;
                    // Each returned record replaces the stored one with the same quest_id,
                    // difficulty_id and name. A record with no match is not added.
                    for (int i = 0; i < battlerecordlist.Count; ++i)
                    {
                        var recordData = battlerecordlist[i];
                        var index = this.Battlerecordlist.FindIndex(data => (data.quest_id == recordData.quest_id && data.difficulty_id == recordData.difficulty_id && data.name == recordData.name));

                        if (index != -1)
                        {
                            this.Battlerecordlist[index] = recordData;
                        }
                    }

                    this.BattleResult.SetActive(true);

                    // LastClearChallengeID is 0 here, since InitQuestReturn picks qst1220 only for
                    // that value.
                    this.BattleResult.GetComponent<BattleResult>().Init(SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID);
                }


                // Ends the wait in SceneStart for both branches.
                isInitEnd = true;
            },
            true
        );
    }

    /// <summary>
    /// ConnectChl1110
    /// </summary>
    private void ConnectChl1110()
    {
        Debug.Log("chl1110 Done!!");

        var param = "chl1110";
        var sid = EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey);
        var guid = SingletonMonoBehaviour<UserData>.Instance.UserID;
        var qid = SingletonMonoBehaviour<UserData>.Instance.QID_OR; //queue_idを足していく
        var lid = SingletonMonoBehaviour<UserData>.Instance.LoginID;

        var nodeData = new Dictionary<string, object>()
        {
            { "code", param},
            { "sid", sid},
            { "guid", guid},
            { "qid", qid},
            { "lid", lid}
        };

        var requestData = new Dictionary<string, object>()
        {
            { "node_param", nodeData},
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataCHL1110>(ConnectionCode.chl1110, requestData,
            (Success) =>
            {
                //成功したときの処理
                //queue_idの値の更新
                SingletonMonoBehaviour<UserData>.Instance.QID_OR++;

                SetHeaderData();

                var nodedata = Success;
                var challengelist = new List<ChallengeData>();
                SetBtnActive(false);

                var timelimitlist = new List<long>();

                // challengelist and timelimitlist are filled in the same order, so index i in both
                // lists refers to the same challenge. An ID missing from
                // CHALLENGESTATUS.ChallengeDic throws KeyNotFoundException.
                for (int i = 0; i < nodedata.challenge_list.Count; i++)
                {
                    var challengeid = nodedata.challenge_list[i].challenge_id;

                    challengelist.Add(CHALLENGESTATUS.ChallengeDic[challengeid]);
                    timelimitlist.Add(nodedata.challenge_list[i].time_limit);
                }

                Battlerecordlistchallenge = nodedata.battle_record_list;

                backBtn.gameObject.SetActive(true);
                this.ChallengeSelect.SetActive(true);
                // Passes on the isChallengeOpen flag from a just-submitted challenge result; the
                // flag is reset right after.
                this.ChallengeSelect.GetComponent<ChallengeSelect>().Initialize(challengelist, timelimitlist, isChallengeOpen);

                SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID = 0;
                if (isChallengeOpen)
                {
                    isChallengeOpen = false;
                }

                isInitEnd = true;

                // After a challenge result screen, where chl1220 set isChallengeBack, the overlay
                // fades out after a 0.2 s delay.
                if (IsChallenge && isChallengeBack)
                {
                    isChallengeBack = false;
                    StartFadeOut(0.2f);
                }
            },
            true
        );
    }

    /// <summary>
    /// ConnectChl1210
    /// </summary>
    public void ConnectChl1210(int challengeID, int questID, int deckID, SelectQuestMode gamemode)
    {
        // Starts a challenge battle. Only Battle mode has a follow-up, which stores the response
        // and loads the battle scene as VSCPU.
        Debug.Log("chl1210 Done!!");

        var code = "chl1210";
        var sid = EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey);
        var guid = SingletonMonoBehaviour<UserData>.Instance.UserID;
        var lid = SingletonMonoBehaviour<UserData>.Instance.LoginID;
        var chaid = challengeID;
        var deckId = deckID;                        // 選択したデッキID
        var qid = SingletonMonoBehaviour<UserData>.Instance.QID_OR;//queue_idを足していく
        var questId = questID;

        var nodeData = new Dictionary<string, object>()
        {
            { "code", code},
            { "sid", sid},
            { "guid", guid},
            { "lid", lid},
            { "challenge_id", chaid},
            { "deck_id", deckId},
            { "qid", qid},
            { "quest_id", questId},
        };

        var requestData = new Dictionary<string, object>()
        {
            { "node_param", nodeData},
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect_GetAll(ConnectionCode.chl1210, requestData,
             (Success) =>
             {
                 //成功したときの処理
                 //queue_idの値の更新
                 SingletonMonoBehaviour<UserData>.Instance.QID_OR++;

                SetHeaderData();
                if (gamemode == SelectQuestMode.Battle)
                {
                    SingletonMonoBehaviour<UserData>.Instance.DataFromQst1210 = Success;
                    SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.VSCPU;


                     SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.BATTLE);


                 }
             },
            true
        );
    }

    private void ConnectChl1220(int cleardata)
    {
        Debug.Log("CHL1220 Done!!");

        // Same request shape as qst1220, sent for a challenge battle result.
        var code = "chl1220";
        var sid = EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey);
        var guid = SingletonMonoBehaviour<UserData>.Instance.UserID;
        var lid = SingletonMonoBehaviour<UserData>.Instance.LoginID;
        var qid = SingletonMonoBehaviour<UserData>.Instance.QID_OR;//queue_idを足していく
        var win = cleardata;//勝ち負け結果
        var battlelog = SingletonMonoBehaviour<UserData>.Instance.BattleLog;//バトルログ情報

        var inputarraydata = SingletonMonoBehaviour<UserData>.Instance.BattleInputarray;
        var actarraydata = SingletonMonoBehaviour<UserData>.Instance.BattleActarray;

        var nodeData = new Dictionary<string, object>()
        {
            { "code", code},
            { "sid", sid},
            { "guid", guid},
            { "lid", lid},
            { "qid", qid},
            { "win", win},
            { "battle_log", battlelog},
            { "inputarray",inputarraydata},
            { "actarray",actarraydata},
        };

        var requestData = new Dictionary<string, object>()
        {
            { "node_param", nodeData},
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataCHL1220>(ConnectionCode.chl1220, requestData,
            (Success) =>
            {
                //成功したときの処理
                //queue_idの値の更新
                SingletonMonoBehaviour<UserData>.Instance.QID_OR++;

                this.Nodedatachl1220 = Success;

                // Marks that a challenge result was just submitted; ChallengeSelect receives this
                // through the next chl1110.
                isChallengeOpen = true;

                // State 2 shows the footer, opens the challenge list through SetChallengeQuest and
                // sets IsClear to -1. InitQuestReturn calls this method only for a non-zero
                // LastClearChallengeID, and this branch leaves isInitEnd to the chl1110 response.
                if (SingletonMonoBehaviour<UserData>.Instance.IsClear == 2)
                {
                        SingletonMonoBehaviour<SceneController>.Instance.Footer.gameObject.SetActive(true);

                    if (SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID != 0)
                    {
                        SetChallengeQuest();
                    }
                    GetHeader.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);

                    SingletonMonoBehaviour<UserData>.Instance.IsClear = -1;
                }
                else
                {

                    SingletonMonoBehaviour<UserData>.Instance.Userchallangedata = this.Nodedatachl1220.user_challenge_data;

                    this.BattleResult.SetActive(true);

                    if (SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID == 0)
                    {
                        SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID = 1;
                    }
                    this.BattleResult.GetComponent<BattleResult>().Init(SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID);
                    isInitEnd = true;
                    // isChallengeBack makes the next chl1110 response fade out the overlay,
                    // provided IsChallenge is set.
                    isChallengeBack = true;
                }
            },
            true
        );
    }
}
