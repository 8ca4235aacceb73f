/*
 * Runs the arena scene. It shows one page object at a time, opens popups, and talks to the server
 * to load arena info, rankings and battle results, run free and rank matchmaking, manage private
 * rooms and list replays. Every user action enters through ButtonEventAcceptance, which holds a
 * one-at-a-time gate (flagBtnEventRun); a page setup, a popup setup or a server callback releases
 * the gate later. Page changes go through DisplayControlTransition: it hides the current page,
 * runs the matching DisplaySettingFor method, and ends in DisplaySettingAfter, which shows the new
 * page and marks setup done. Update polls lobby, matching and room state through FlagState flags
 * and frame-time counters. Each Connect method sends one request through ConnectAcceptance and
 * stores the reply in shared node data fields, which later pages and requests read.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using Network.Connection;
using Network.Data.Replay.Replay1110;
using Network.Data.Replay.Replay1130;
using Network.Data.Arcade.Arcade1110;
using Network.Data.Arcade.Arcade1120;
using Network.Data.Arcade.Arcade1210;
using Network.Data.Arcade.ArcadeCommonClass;
using Network.Data.Battle.Battle1240;
using Network.Data.Private.Private1210;
using Network.Data.Private.Private1220;
using Network.Data.Private.Private1240;
using Network.Data.Private.Private1250;
using Network.Data.Private.Private1260;
using Network.Data.Private.Private1262;
using Network.Data.Private.Private1270;
using Network.Data.Private.Private1264;
using Network.Data.Private.Private1280;
using Network.Data.Private.Private1230;
using Network.Data.Private.PrivateCommonClass;
using Network.Data.Matching.Matching1110;
using Network.Data.Matching.Matching1211;
using Network.Data.Matching.Matching1220;
using Network.Data.Matching.Lobby1210;
using Network.Data.Matching.Lobby1220;
using Network.Data.Matching.Lobby1230;

/// <summary>
/// Scene root for the arena. SceneStart does not finish until the first page has run
/// DisplaySettingAfter, so any start path must end in a page setup for the scene to count as
/// started.
/// </summary>
public class ArenaSceneManager : SceneRoot
{
    /// <summary>
    /// Popups opened through ModalControl, keyed by type, so each type has at most one tracked
    /// instance. Closing removes the entry. GetModalObject and GetModalScript return null or
    /// default for a type that is not open, and the Goto scene methods close every entry left here.
    /// </summary>
    private Dictionary<PopupType, GameObject> createModalList = new Dictionary<PopupType, GameObject>(); // ArcadeVer2CommonUseModal.prefab内のモーダルが検索対象

    [SerializeField]
    private List<GameObject> displayObjectList; // ディスプレイ表示種別に対応した表示用オブジェクト

    [SerializeField]
    private List<GameObject> popupObjectList; // ポップアップを表示する際に専用の表示になる場合に使用

    [SerializeField]
    private GameObject cardImageUi;

    [SerializeField]
    private GameObject profileModal;

    [SerializeField]
    private Image imgSceneBG;

    [SerializeField]
    private List<Sprite> spriteItem;

    [SerializeField]
    private List<Sprite> spriteGrade;

    [SerializeField]
    private GameObject headerObject;

    [SerializeField]
    private Button btnBack;

    /// <summary>
    /// Polling state for the lobby status request (Lby1220). Update sends only while it is Run, and
    /// each send first drops it to Stop, so no second request goes out until the reply decides to
    /// resume. Like every FlagState field here, it starts at Stop, because an enum field defaults
    /// to 0, not to None.
    /// </summary>
    private FlagState flagLby1220Event;
    /// <summary>
    /// State of the matching cancel request. The cancel button sets Start, Lby1220Check promotes it
    /// to Run and sends the request, and lobby status polling pauses while it is Run.
    /// </summary>
    private FlagState flagLby1230Event;
    /// <summary>
    /// Room polling state. It runs while the private room page is shown and stops for battle start,
    /// leave, dissolve and expel flows.
    /// </summary>
    private FlagState flagPrm1280Event;
    /// <summary>
    /// Matching status polling state, used after the socket connects for a match.
    /// </summary>
    private FlagState flagMch1110Event;
    /// <summary>
    /// Gate for the matching page's cancel button. A cancel is accepted only while this is Start.
    /// It becomes Start once the lobby entry (Lby1210) has succeeded, or at once when resuming
    /// after a reconnect.
    /// </summary>
    private FlagState flagMatchingCancelEvent;

    /// <summary>
    /// Any path that starts a button event must end by clearing this, or every later button press
    /// is dropped. DisplaySettingAfter, each PopupSettingFor method and several server callbacks
    /// clear it.
    /// </summary>
    private bool flagBtnEventRun = false; // ボタンイベント発生中はtrueが格納される
    /// <summary>
    /// SceneStart loops on this flag. SettingAcceptance clears it when a page change starts, and
    /// DisplaySettingAfter sets it once the page object is active.
    /// </summary>
    private bool flagDisplaySetup = false; // 表示変更時のセットアップが完了した場合はtrueが格納される

    /// <summary>
    /// Set when a room leave request (Prm1230) goes out, and cleared only by the Acd1110 reply.
    /// While it is set, further leave requests are dropped and the room page does not restart room
    /// polling.
    /// </summary>
    private bool flagPrm1230After = false;

    /// <summary>
    /// Seconds counted while the lobby flag is Run. A request goes out when this reaches the
    /// interval. The CheckSetting methods reset it to 0 to wait a full interval, or to the interval
    /// itself to send on the next frame.
    /// </summary>
    private float checkIntervalTimeLby1220 = 0; // Lby1220の通信送信感覚をこの変数で調整
    private float checkIntervalTimeMch1110 = 0; // Mch1110の通信送信感覚をこの変数で調整
    private float checkIntervalTimePrm1280 = 0; // Prm1280の通信送信感覚をこの変数で調整

    /// <summary>
    /// Run time added up across matching polls. Only Mch1110CheckSetting with someLimitCountSetup
    /// resets it, so each "not started yet" reply adds to the same 30 second budget.
    /// </summary>
    private float checkLimitTimeMch1110 = 0; // Mch1110の通信送信持続時間の上限をこの変数で調整

    private const float intervalTimeLby1220 = 4.0f; // Lby1220の通信送信感覚をこの変数で調整
    private const float intervalTimeMch1110 = 1.0f; // Mch1110の通信送信感覚をこの変数で調整
    private const float intervalTimePrm1280 = 4.0f; // Prm1280の通信送信感覚をこの変数で調整
    /// <summary>
    /// Example: with a 1 s poll, the limit is reached after about 30 s spent waiting between
    /// replies. Time spent waiting for a reply is not counted, because the flag is Stop then.
    /// </summary>
    private const float limitTimeMch1110 = 30.0f; // Mch1110の通信送信持続時間の上限をこの変数で調整

    /// <summary>
    /// Number of digits in a room ID. Decision sends the join request only once this many digits
    /// are entered, and further digits are refused.
    /// </summary>
    private const int inputRoomIdMaxCount = 6; // ルームＩＤの入力桁数
    /// <summary>
    /// Grade value at which the result page reads L trophy points (point_l) instead of normal
    /// points.
    /// </summary>
    private const int gradeL = 11; // グレードＬ

    /// <summary>
    /// Last matching status reply. The opponent page reads the other lobby member from it.
    /// </summary>
    private MCH1110 nodeDataMch1110 = new MCH1110();
    /// <summary>
    /// Last arena info reply. The top page, all three reward tabs and the ranking summary defaults
    /// are built from it.
    /// </summary>
    private NodeDataACD1110 nodeDataACD1110 = new NodeDataACD1110();
    /// <summary>
    /// Last ranking page reply. Its rows are rebuilt on each ranking page setup.
    /// </summary>
    private NodeDataACD1120 nodeDataACD1120 = new NodeDataACD1120();
    /// <summary>
    /// Last arena battle result. The result page, the reward page and CheckReward read it. Private
    /// battle results are not stored here.
    /// </summary>
    private NodeDataMBT1240 nodeDataMBT1240 = new NodeDataMBT1240();
    /// <summary>
    /// Shared private room state. Every room reply, whichever request produced it, is copied into
    /// this object. The back button, CheckRoom, the expel target, sharing and the room view all
    /// read it.
    /// </summary>
    private NodeDataPRM1280 nodeDataPRM1280 = new NodeDataPRM1280();
    /// <summary>
    /// Last replay list, from either the player's own list or the top player list. Replay rows are
    /// matched to it by position.
    /// </summary>
    private NodeDataREP1110Or1130 nodedataREP1110Or1130 = new NodeDataREP1110Or1130();

    /// <summary>
    /// SettingAcceptance sets this before the page setup runs, so DisplaySettingAfter and
    /// DisplayControlBase know which page object to show or hide.
    /// </summary>
    private DisplayType nowDisplayType = DisplayType.None; // 現在表示しているディスプレイ種別
    /// <summary>
    /// Which replay list the popup last loaded. It is handed to UserData when a replay starts, so
    /// coming back from the replay reopens the same list.
    /// </summary>
    private ReplayType replayType = ReplayType.None; // リプレイ種別
    /// <summary>
    /// 0 for the top player list and 1 for the player's own area. It is sent as the ranking
    /// request's type and decides which list button is disabled.
    /// </summary>
    private int rankingViewRequestType; // ランキングでアクセスするview内容
    /// <summary>
    /// Zero-based page, sent as the ranking request's offset. It is clamped to 0 through
    /// rankingViewMaxPage minus 1 before each request.
    /// </summary>
    private int rankingViewRequestPage; // ランキングでアクセスするページ
    /// <summary>
    /// Set from the ranking reply's total as a ceiling of total divided by 30.
    /// </summary>
    private int rankingViewMaxPage; // ランキングページの最大値

    /// <summary>
    /// Digits typed on the room ID page, in typing order. GetInputRoomNumber turns them into the
    /// number sent with the join request.
    /// </summary>
    private List<int> inputRoomId = new List<int>();
    /// <summary>
    /// Index into messageList, sent as message_id. It is stored before the request because
    /// RequestDataSetting reads it when building the body.
    /// </summary>
    private int messageSelectNumber; // メッセージ選択ポップアップで選択した番号
    /// <summary>
    /// Deck picked in the deck popup. Its deck_id is sent with Prm1262 and saved as the battle deck
    /// once that reply comes back.
    /// </summary>
    private UserDeckData selectDeckdata = new UserDeckData();

    /// <summary>
    /// Fixed chat lines. A line's position is the id sent to the server, and the same list is
    /// passed to the room view, so reordering changes the meaning of every id.
    /// </summary>
    private List<string> messageList = new List<string>(new string[]
    {
        "よろしくお願いします",
        "もう一戦お願いします",
        "ありがとうございました",
        "お疲れ様でした",
        "ナイスゲーム！",
        "本気でいきます"
    });

    /// <summary>
    /// Values compared with battle_scene from the user header data, to decide where a reconnect
    /// resumes.
    /// </summary>
    private enum BattleSceneState
    {
        None = -1,   //不正値
        Wait = 10,  // 対戦者決定待ち
        Match = 20,  // マッチ中
        Battle = 30  // 対戦中
    }

    /// <summary>
    /// Page identifiers. Apart from None, each value is also the index of its page object in
    /// displayObjectList.
    /// </summary>
    private enum DisplayType
    {
        None = -1, // 無効値
        Top,
        Ranking,
        Reward,
        Matching,
        Opponent,
        Result,
        ResultReward,
        RoomSelect,
        RoomIDInput,
        Room,
    }

    /// <summary>
    /// Popup identifiers. GetPopupListNumber maps each one to a prefab in popupObjectList, and
    /// createModalList tracks it while open.
    /// </summary>
    private enum PopupType
    {
        None = -1, // 無効値
        RoomMatchErrorReport,
        RoomExitConfirm,
        RoomDissolutionConfirm,
        RoomDissolutionReport,
        RoomExpelConfirm,
        RoomExpelReportForOwner,
        RoomExpelReportForGuest,
        MessageSelect,
        DeckSelect,
        RoomCreateFailure,
        ReplaySelect,
    }

    /// <summary>
    /// Every event ButtonEventAcceptance accepts. Each value has exactly one handler in that
    /// method's table.
    /// </summary>
    private enum ButtonType
    {
        Common_Back, // 共通使用　戻るボタン押下時イベント

        Top_GotoRanking,          // トップページ　ランキングへ進むイベント
        Top_GotoReward,           // トップページ　報酬へ進むイベント
        Top_GotoFreeMatcing,      // トップページ　フリーマッチングへ進むイベント
        Top_GotoClassMatcing,     // トップページ　ランクマッチへ進むイベント
        Top_GotoPrivateMatcing,   // トップページ　プライベートへ進むイベント
        Top_OpenReplayPopup,      // トップページ　リプレイポップアップ開くイベント

        Ranking_TopPlayerView,  // ランキングページ　ランキングへ進むイベント
        Ranking_MyselfView,     // ランキングページ　自分のランキングへ進むイベント
        Ranking_AfterView,      // ランキングページ　1ページ後へ進むイベント
        Ranking_FarAfterView,   // ランキングページ　10ページ後へ進むイベント
        Ranking_BeforeView,     // ランキングページ　1ページ前へ進むイベント
        Ranking_FarBeforeView,  // ランキングページ　10ページ前へ進むイベント

        Reward_GradeReaching,       // 報酬確認ページ　グレード到達報酬へ進むイベント
        Reward_Ranking,             // 報酬確認ページ　ランキング報酬へ進むイベント
        Reward_GradeEvaluation,     // 報酬確認ページ　グレード評価報酬へ進むイベント

        Matching_Cancel, // マッチングキャンセル押下時のイベント

        Result_Display, // 戦闘結果確認ページ　次へ進むイベント
        ResultReward_Display, // 戦闘結果確認ページ　報酬が有る時　戦闘結果確認ページへ移動するイベント

        RoomSelect_Entry, // プライベートマッチ　ルーム入室押下時イベント
        RoomSelect_Create, // プライベートマッチ　ルーム作成押下時イベント

        RoomIDInput_InputNumber, // ルームＩＤ入力画面　数字入力時イベント
        RoomIDInput_Clear, // ルームＩＤ入力画面　クリアボタン押下時イベント -1
        RoomIDInput_Decision, // ルームＩＤ入力画面　入力決定時イベント -2

        Room_FacebookCooperation, //  ルームページ　フェイスブック連携実行イベント
        Room_LineCooperation, //  ルームページ　ライン連携実行イベント
        Room_TwitterCooperation, //  ルームページ　ツイッター連携実行イベント
        Room_OpenRoomExpelConfirm, //  ルームページ　追い出しポップアップ表示イベント
        Room_ChangePreparation, //  ルームページ　準備完了ボタン押下時イベント
        Room_OpenMessageSelect, //  ルームページ　メッセージ選択ポップアップ表示イベント
        Room_OpenDeckSelect, //  ルームページ　デッキ選択ポップアップ表示イベント

        RoomMatchErrorReport_OK, // ルームマッチエラー報告ポップアップ　OKボタン押下時イベント

        RoomExitConfirm_Exit, // ルーム退室確認ポップアップ　OKボタン押下時イベント
        RoomExitConfirm_Cancel, // ルーム退室確認ポップアップ　キャンセルボタン押下時イベント

        RoomDissolutionConfirm_Dissolution, // ルーム解散確認ポップアップ　OKボタン押下時イベント
        RoomDissolutionConfirm_Cancel, // ルーム解散確認ポップアップ　キャンセルボタン押下時イベント

        RoomDissolutionReport_OK, // ルーム解散報告ポップアップ　OKボタン押下時イベント

        RoomExpelConfirm_Expel, // ルーム追い出し確認ポップアップ　OKボタン押下時イベント
        RoomExpelConfirm_Cancel, // ルーム追い出し確認ポップアップ　キャンセルボタン押下時イベント

        RoomExpelReportForOwner_OK, // ルーム追い出し報告ポップアップ（ルーム主の画面）　OKボタン押下時イベント

        RoomExpelReportForGuest_OK, // ルーム追い出し報告ポップアップ（追い出されるゲストの画面）　OKボタン押下時イベント

        MessageSelect_Select, // メッセージ選択ポップアップ　選択ボタン時イベント
        MessageSelect_Close, // メッセージ選択ポップアップ　閉じるボタン時イベント

        DeckSelect_Select, // デッキ選択ポップアップ　決定ボタン時イベント
        DeckSelect_StructureDeck, // デッキ選択ポップアップ　構築デッキ選択ボタン時イベント
        DeckSelect_BasicDeck, // デッキ選択ポップアップ　基本デッキ選択ボタン時イベント
        DeckSelect_Close, // デッキ選択ポップアップ　閉じるボタン時イベント

        RoomCreateFailure_OK, // ルーム作成失敗時のポップアップ　OKボタン時イベント

        ReplaySelect_Select, // リプレイポップアップ　選択ボタン時イベント
        ReplaySelect_Myself, // リプレイポップアップ　自分ボタン時イベント
        ReplaySelect_TopPlayer, // リプレイポップアップ　TOPプレイヤーボタン時イベント
        ReplaySelect_Close, // リプレイポップアップ　閉じるボタン時イベント
        ReplaySelect_Profile // リプレイポップアップ プロフィールボタン時イベント
    }

    /// <summary>
    /// 通信制御用フラグの状態
    /// </summary>
    private enum FlagState
    {
        None = -1, // 不正値(まだ通信が行われていない)
        Stop, // 停止
        /// <summary>
        /// The order of these values matters. FlagAdvanceSetting only moves a flag to a later
        /// value, and the matching cancel check compares with &gt;= Run.
        /// </summary>
        Start, // 開始
        Run, // 稼働
        End, // 終了間近(クライアント完了しているが、サーバーサイドはまだ完了していない)
        Complete // 完了(サーバーサイド含め完全に完了している)
    }

    // ===============================================================================
    // ===============================================================================
    // ===============================================================================
    // ===============================================================================
    // ===============================================================================

    /// <summary>
    /// 使用するリソースのロード、設定を行う
    /// </summary>    
    public override IEnumerator SceneStart()
    {
        // A SocketController object must exist before any socket call. If one survives from an
        // earlier scene, its connection is fully closed instead, so this scene starts with no open
        // socket.
        if (GameObject.Find("SocketController") == null)
        {
            GameObject socketController = (GameObject)Instantiate(Resources.Load("SocketController"));
            socketController.name = "SocketController";
        }
        else
        {
            StartCoroutine(SingletonMonoBehaviour<SocketManager>.Instance.SocketFullEnd(() => { }));
        }

        // フッター表示
        SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Arcade);
        // フッター操作禁止化
        SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().flagFooterButtonStop = true;
        // フッター操作禁止化解除時のスペシャル処理
        SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().SettingSpecialProcessAll(
            () =>
            {
                // Runs when the footer lock is lifted, so leaving through the footer also closes
                // the socket.
                StartCoroutine(SingletonMonoBehaviour<SocketManager>.Instance.SocketFullEnd(() => { }));
            },
            FooterVer2.SpecialProcessType.SpecialAfterNormal);

        // ヘッダー表示
        headerObject.GetComponent<Header>().Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);

        imgSceneBG.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance
            .GetDataFromAssetBundle<Sprite>("image", "common_bg_01");

        // Starts the first server flow. The page that flow leads to sets flagDisplaySetup in
        // DisplaySettingAfter when its setup finishes.
        FirstBranchPoint();

        // Blocks the scene start until the first page object is active, then waits one more frame
        // before finishing.
        while (!flagDisplaySetup)
        {
            yield return null;
        }

        yield return null;

        yield break;
    }

    /// <summary>
    /// 終了処理を行う
    /// </summary>    
    public override IEnumerator SceneEnd()
    {
        yield return null;
    }

    // ===============================================================================
    // ===============================================================================
    // ===============================================================================
    // ===============================================================================
    // ===============================================================================

    private void Update()
    {
        // Runs the reconnect check and the three pollers every frame. Each poller does nothing
        // unless its flag is Run.
        PersonalUpdateForNetwork();
    }

    /// <summary>
    /// シーン入室時に最初に行われる分岐点
    /// </summary>
    private void FirstBranchPoint()
    {
        // A reconnect into the arena resumes the earlier match, lobby or room state instead of the
        // normal entry flow.
        if (SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect)
        {
            ReconnectBranchPoint();
        }
        else
        {
            // Coming back from an arena or friend battle fetches that battle's result (Mbt1240).
            // Any other entry loads the arena top info.
            if ((SingletonMonoBehaviour<UserData>.Instance.Battledata.SetUp &&
                SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.ARCADE) ||
                (SingletonMonoBehaviour<UserData>.Instance.Battledata.SetUp &&
                SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.FRIEND))
            {
                ConnectMbt1240();
            }
            else
            {
                ConnectAcd1110();

                // Coming back from a replay: the type moves into this scene and is cleared on
                // UserData so it is used once, and the replay popup reopens on the same list. This
                // runs right after the Acd1110 request is sent, before its reply arrives.
                if (SingletonMonoBehaviour<UserData>.Instance.replayType != ReplayType.None)
                {
                    replayType = SingletonMonoBehaviour<UserData>.Instance.replayType;
                    SingletonMonoBehaviour<UserData>.Instance.replayType = ReplayType.None;
                    ButtonEventAcceptance(ArenaSceneManager.ButtonType.Top_OpenReplayPopup);
                }
            }

            // バトル設定フラグをオフ
            SingletonMonoBehaviour<UserData>.Instance.Battledata.SetUp = false;
        }
    }

    /// <summary>
    /// シーン再入室時に最初に行われる分岐点
    /// </summary>
    private void ReconnectBranchPoint()
    {
        // ユーザー情報からバトルタイプ取得
        int battleType = SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type;

        // ユーザー情報からマッチ判定取得
        int battleScene = SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_scene;

        // ルームマッチの対戦中に切断されて、お互いのマイページに戻る操作をおこなった場合
        if (battleType == 34 && battleScene == (int)BattleSceneState.Battle && SingletonMonoBehaviour<UserData>.Instance.Battledata.Stop)
        {
            // Room match cut off mid-battle, with both players back: fetch the result, which leads
            // back into the room, and clear the Stop mark once that reply has been handled.
            ConnectMbt1240(() =>
            {
                SingletonMonoBehaviour<UserData>.Instance.Battledata.Stop = false;
            });

            return;
        }

        // ルームマッチ解散時に開かれるルームマッチ待機時のScene
        if (battleScene == (int)BattleSceneState.Wait)
        {
            // フリーマッチングからバトルへの移行時にキャンセル処理する際のScene
            if (battleType == 31)
            {
                // With flagArenaReconnect set, the matching page skips the lobby entry and resumes
                // Lby1220 polling at once. Battle types 31 and 32 both land here.
                DisplayControlTransition(DisplayType.Matching);
            }

            // ランクマッチングからバトルへの移行時にキャンセル処理する際のScene
            if (battleType == 32)
            {
                DisplayControlTransition(DisplayType.Matching);
            }

            // ルームマッチからバトルへの移行時にキャンセル処理する際のScene
            if (battleType == 34)
            {
                // The room page starts room polling as soon as it is set up, so the room state is
                // fetched again from the server.
                DisplayControlTransition(DisplayType.Room);
            }
        }
        // 通常のバトルルームからマッチングへの移行時にキャンセル処理する際のScene
        else
        {
            // If the socket is already flagged with ResetConnect, ReconnectCheck in Update deals
            // with it through ReConnectDone. Otherwise ConnectDone is given the match branch as
            // its callback.
            if (!SingletonMonoBehaviour<SocketManager>.Instance.socket.ResetConnect)
            {
                SingletonMonoBehaviour<SocketManager>.Instance.ConnectDone(() =>
                {
                    SocketConnectCompleteBranchPoint();
                });
            }
        }
    }

    /// <summary>
    /// ソケット再通信検知完了後に行われる分岐点
    /// </summary>
    private void SocketConnectCompleteBranchPoint()
    {
        // Sets the scene-level battle mode to arcade before branching. Private rooms set their own
        // type on Battledata in ConnectPrmCommon, which is a separate field.
        SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.ARCADE;

        // && binds tighter than ||, so the first branch runs for a reconnect in Match state, or
        // for any Battle state whether or not this is a reconnect. A non-reconnect Match state
        // reaches the second branch.
        if (SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect &&
            (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_scene == (int)BattleSceneState.Match) ||
            SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_scene == (int)BattleSceneState.Battle)
        {
            if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_scene == (int)BattleSceneState.Match)
            {
                // Match state: poll matching status on the next frame, with a fresh 30 s limit.
                Mch1110CheckSetting(FlagState.Run, true, true);
            }
            else if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_scene == (int)BattleSceneState.Battle)
            {
                // A battle is already running, so go straight to the battle scene. GotoBattleScene
                // also closes tracked popups and clears the reconnect flag.
                GotoBattleScene();
            }
        }
        else if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_scene == (int)BattleSceneState.Match)
        {
            Mch1110CheckSetting(FlagState.Run, true, true);
        }
        else
        {
            // No match yet: send the match entry request (Mch1211) first, and start matching polls
            // with a fresh limit after its reply.
            ConnectMch1211(() =>
            {
                Mch1110CheckSetting(FlagState.Run, true, true);
            });
        }
    }

    /// <summary>
    /// SocketControllerオブジェクトがないかどうかを確認し、なければ生成、あれば通信を終了する
    /// </summary>
    private void SocketControllerCreate(Action someEndAction = null)
    {
        // someEndAction runs only in the branch that closes an existing socket. When a new
        // controller is created, nothing is called back.
        if (GameObject.Find("SocketController") == null)
        {
            GameObject socketController = (GameObject)Instantiate(Resources.Load("SocketController"));
            socketController.name = "SocketController";
        }
        else
        {
            StartCoroutine(SingletonMonoBehaviour<SocketManager>.Instance.SocketFullEnd(() =>
            {
                if (someEndAction != null)
                {
                    someEndAction();
                }
            }));
        }
    }

    /// <summary>
    /// シーン固有のネットワーク更新処理
    /// </summary>
    private void PersonalUpdateForNetwork()
    {
        ReconnectCheck();
        Lby1220Check();
        Mch1110Check();
        Prm1280Check();
    }

    /// <summary>
    /// Reconnectの通信が許可されているかどうかを監視する関数
    /// </summary>
    private void ReconnectCheck()
    {
        // Skipped until a SocketController object exists in the scene.
        if (GameObject.Find("SocketController") == null)
        {
            return;
        }

        if (SingletonMonoBehaviour<SocketManager>.Instance.socket != null)
        {
            // Checked every frame. While the socket reports ResetConnect, ReConnectDone is called
            // with the same branch that follows a fresh connect.
            if (SingletonMonoBehaviour<SocketManager>.Instance.socket.ResetConnect)
            {
                SingletonMonoBehaviour<SocketManager>.Instance.ReConnectDone(() => 
                {
                    SocketConnectCompleteBranchPoint();
                });
            }
        }
    }

    /// <summary>
    /// Lby1220の監視制御変数を変更する
    /// </summary>
    private void Lby1220CheckSetting(FlagState someFlagState, bool someFirstRun = false)
    {
        FlagDirectSetting(ref flagLby1220Event, someFlagState);

        // 初回設定フラグがあるならば即時実行する設定にする
        checkIntervalTimeLby1220 = someFirstRun ? intervalTimeLby1220 : 0;
    }

    /// <summary>
    /// Lby1220に対しての通信を行う
    /// </summary>
    private void Lby1220Check()
    {
        if (flagLby1220Event == FlagState.Run)
        {
            // A pending cancel is sent only here, while lobby polling is Run. A cancel pressed
            // while a status request is in flight therefore waits until that reply sets polling
            // back to Run.
            if (flagLby1230Event == FlagState.Start)
            {
                FlagDirectSetting(ref flagLby1230Event, FlagState.Run);
                ConnectLby1230();
            }

            // While the cancel request is in flight, no status request goes out and the counter
            // does not advance.
            if (flagLby1230Event == FlagState.Run)
            {
                return;
            }

            checkIntervalTimeLby1220 += Time.deltaTime;

            if (checkIntervalTimeLby1220 >= intervalTimeLby1220)
            {
                // Dropping to Stop before sending keeps Update from firing a second request. The
                // Lby1220 reply decides whether polling resumes.
                Lby1220CheckSetting(FlagState.Stop);
                ConnectLby1220();
            }
        }
    }

    /// <summary>
    /// Mch1110の監視制御変数を変更する
    /// </summary>
    private void Mch1110CheckSetting(FlagState someFlagState, bool someFirstRun = false, bool someLimitCountSetup = false)
    {
        FlagDirectSetting(ref flagMch1110Event, someFlagState);

        // 初回設定フラグがあるならば即時実行する設定にする
        checkIntervalTimeMch1110 = someFirstRun ? intervalTimeMch1110 : 0;

        // 上限カウント開始用フラグがある場合は、上限時間計測を開始する設定とする
        checkLimitTimeMch1110 = someLimitCountSetup ? 0 : checkLimitTimeMch1110;
    }

    /// <summary>
    /// Mch1110に対しての通信を行う
    /// </summary>
    private void Mch1110Check()
    {
        if (flagMch1110Event == FlagState.Run)
        {
            checkIntervalTimeMch1110 += Time.deltaTime;
            checkLimitTimeMch1110 += Time.deltaTime;

            // The limit check runs before the interval check. Once 30 s of Run time have built up,
            // matching is ended with Mch1220 and no further poll is sent.
            if (checkLimitTimeMch1110 >= limitTimeMch1110)
            {
                Mch1110CheckSetting(FlagState.Stop);
                ConnectMch1220();
                return;
            }

            if (checkIntervalTimeMch1110 >= intervalTimeMch1110)
            {
                // Interval reached: stop counting and send one status request. The reply either
                // starts the match or sets Run again.
                Mch1110CheckSetting(FlagState.Stop);
                ConnectMch1110();
            }
        }
    }

    /// <summary>
    /// Prm1280の監視制御変数を変更する
    /// </summary>
    private void Prm1280CheckSetting(FlagState someFlagState, bool someFirstRun = false)
    {
        FlagDirectSetting(ref flagPrm1280Event, someFlagState);

        // 初回設定フラグがあるならば即時実行する設定にする
        checkIntervalTimePrm1280 = someFirstRun ? intervalTimePrm1280 : 0;
    }

    /// <summary>
    /// Prm1280に対しての通信を行う
    /// </summary>
    private void Prm1280Check()
    {
        if (flagPrm1280Event == FlagState.Run)
        {
            checkIntervalTimePrm1280 += Time.deltaTime;

            if (checkIntervalTimePrm1280 >= intervalTimePrm1280)
            {
                // Stop first so only one room request is in flight. ConnectPrmCommon sets the flag
                // again for the next round or leaves it stopped.
                Prm1280CheckSetting(FlagState.Stop);
                ConnectPrm1280();
            }
        }
    }

    // ===============================================================================
    // ===============================================================================
    // ===============================================================================
    // ===============================================================================
    // ===============================================================================

    /// <summary>
    /// ボタンイベントを受け取る
    /// </summary>    
    private void ButtonEventAcceptance(ButtonType someType, params object[] someParams)
    {
        // A new table is built on each call. The lambdas read someParams only when their own entry
        // runs, so each parameter cast applies just to its type. RoomIDInput_InputNumber,
        // MessageSelect_Select and ReplaySelect_Select need an int, DeckSelect_Select a
        // UserDeckData, ReplaySelect_Profile a string, and Common_Back a DisplayType.
        Dictionary<ButtonType, Action> actionDictionary = new Dictionary<ButtonType, Action>()
        {
            { ButtonType.Common_Back, () => CommonButtonEventBack((DisplayType)someParams[0]) },

            { ButtonType.Top_GotoRanking, () => DisplayButtonEventGotoOtherDisplay(someType) },
            { ButtonType.Top_GotoReward, () => DisplayButtonEventGotoOtherDisplay(someType) },
            { ButtonType.Top_GotoFreeMatcing, () => DisplayButtonEventGotoOtherDisplay(someType) },
            { ButtonType.Top_GotoClassMatcing, () => DisplayButtonEventGotoOtherDisplay(someType) },
            { ButtonType.Top_GotoPrivateMatcing, () => DisplayButtonEventGotoOtherDisplay(someType) },
            { ButtonType.Top_OpenReplayPopup, () => DisplayButtonEventReplayPopupOpen() },

            { ButtonType.Ranking_TopPlayerView, () => DisplayButtonEventRankingViewUpdate(someType) },
            { ButtonType.Ranking_MyselfView, () => DisplayButtonEventRankingViewUpdate(someType) },
            { ButtonType.Ranking_AfterView, () => DisplayButtonEventRankingViewUpdate(someType) },
            { ButtonType.Ranking_FarAfterView, () => DisplayButtonEventRankingViewUpdate(someType) },
            { ButtonType.Ranking_BeforeView, () => DisplayButtonEventRankingViewUpdate(someType) },
            { ButtonType.Ranking_FarBeforeView, () => DisplayButtonEventRankingViewUpdate(someType) },

            { ButtonType.Reward_GradeReaching, () => DisplayButtonEventRewardViewUpdate(someType) },
            { ButtonType.Reward_Ranking, () => DisplayButtonEventRewardViewUpdate(someType) },
            { ButtonType.Reward_GradeEvaluation, () => DisplayButtonEventRewardViewUpdate(someType) },

            { ButtonType.Matching_Cancel, () => DisplayButtonEventGotoOtherDisplay(someType) },

            { ButtonType.Result_Display, () => DisplayButtonEventResultViewProgress() },
            { ButtonType.ResultReward_Display, () => DisplayButtonEventResultRewardViewProgress() },

            { ButtonType.RoomSelect_Entry, () => DisplayButtonEventGotoOtherDisplay(someType) },
            { ButtonType.RoomSelect_Create, () => DisplayButtonEventCreateRoom() },

            { ButtonType.RoomIDInput_InputNumber, () => DisplayButtonEventRoomIDInput((int)someParams[0]) },
            { ButtonType.RoomIDInput_Clear, () => DisplayButtonEventRoomIDInput(-1) },
            { ButtonType.RoomIDInput_Decision, () => DisplayButtonEventRoomIDInput(-2) },

            { ButtonType.Room_FacebookCooperation, () => DisplayButtonEventCooperation(someType) },
            { ButtonType.Room_LineCooperation, () => DisplayButtonEventCooperation(someType) },
            { ButtonType.Room_TwitterCooperation, () => DisplayButtonEventCooperation(someType) },
            { ButtonType.Room_OpenRoomExpelConfirm, () => DisplayButtonEventOpenPopup(someType) },
            { ButtonType.Room_ChangePreparation, () => DisplayButtonEventChangePreparation() },
            { ButtonType.Room_OpenMessageSelect, () => DisplayButtonEventOpenPopup(someType) },
            { ButtonType.Room_OpenDeckSelect, () => DisplayButtonEventOpenDeckSelectPopup() },

            { ButtonType.RoomMatchErrorReport_OK, () => PopupButtonEventClose(someType) },

            { ButtonType.RoomExitConfirm_Exit, () => PopupButtonEventRoomExit() },
            { ButtonType.RoomExitConfirm_Cancel, () => PopupButtonEventClose(someType) },

            { ButtonType.RoomDissolutionConfirm_Dissolution, () => PopupButtonEventRoomDissolution() },
            { ButtonType.RoomDissolutionConfirm_Cancel, () => PopupButtonEventClose(someType) },

            { ButtonType.RoomDissolutionReport_OK, () => PopupButtonEventClose(someType) },

            { ButtonType.RoomExpelConfirm_Expel, () => PopupButtonEventRoomExpel() },
            { ButtonType.RoomExpelConfirm_Cancel, () => PopupButtonEventClose(someType) },

            { ButtonType.RoomExpelReportForOwner_OK, () => PopupButtonEventClose(someType) },

            { ButtonType.RoomExpelReportForGuest_OK, () => PopupButtonEventClose(someType) },

            { ButtonType.MessageSelect_Select, () => PopupButtonEventMessageSelect((int)someParams[0]) },
            { ButtonType.MessageSelect_Close, () => PopupButtonEventClose(someType) },

            { ButtonType.DeckSelect_StructureDeck, () => PopupButtonEventDeckTypeChange(0) },
            { ButtonType.DeckSelect_BasicDeck, () => PopupButtonEventDeckTypeChange(1) },
            { ButtonType.DeckSelect_Select, () => PopupButtonEventDeckSelect((UserDeckData)someParams[0]) },
            { ButtonType.DeckSelect_Close, () => PopupButtonEventDeckSelectClose() },

            { ButtonType.RoomCreateFailure_OK, () => PopupButtonEventClose(someType) },

            { ButtonType.ReplaySelect_Close, () => PopupButtonEventClose(someType) },
            { ButtonType.ReplaySelect_Myself, () => PopupButtonEventReplayTypeChange(0) },
            { ButtonType.ReplaySelect_TopPlayer, () => PopupButtonEventReplayTypeChange(1) },
            { ButtonType.ReplaySelect_Select, () => PopupButtonEventReplaySelect((int)someParams[0]) },
            { ButtonType.ReplaySelect_Profile, () => PopupButtonEventReplayProfile((string)someParams[0]) },
        };

        // A type missing from the table only logs a warning and leaves the gate untouched.
        if (actionDictionary.ContainsKey(someType))
        {
            // Only one button event runs at a time. A press during a running event is dropped, not
            // queued.
            if (flagBtnEventRun)
            {
                Debug.Log(("ArcadeVer2Manager ： ButtonEventAcceptance ： flagBtnEventRun = ON : You can not run a new button event!!").Yellow());
                return;
            }

            Debug.Log("ArcadeVer2Manager ： ButtonEventAcceptance ： " + someType);
            // The gate is set before the handler runs. Whatever path the handler takes must clear
            // it, either directly or through a page setup, a popup setup or a reply.
            flagBtnEventRun = true;
            actionDictionary[someType]();
        }
        else
        {
            Debug.LogWarning("ArcadeVer2Manager ： ButtonEventAcceptance ： " + someType + " ： Dictionary Key Not Found!!");
        }
    }

    private void CommonButtonEventBack(DisplayType someDisplayType)
    {
        // ルームページに表示されている場合は、ルーム解散又はルーム退室を促すポップアップを表示する
        if (nowDisplayType == DisplayType.Room)
        {
            // On the room page the back target is ignored. The player's own lobby entry decides
            // what leaving means: a host dissolves the room, a guest exits it. Either way only a
            // confirmation popup opens here.
            PRMLobby lobbyData = nodeDataPRM1280.lobby.Find(data => data.guid == SingletonMonoBehaviour<UserData>.Instance.UserID);

            // ルーム主の場合は解散の選択肢のみ選べる
            if (lobbyData.is_host == 1)
            {
                SettingAcceptance(DisplayType.None, PopupType.RoomDissolutionConfirm);
                return;
            }
            else
            {
                SettingAcceptance(DisplayType.None, PopupType.RoomExitConfirm);
                return;
            }
        }

        // 非表示時
        if (someDisplayType == DisplayType.None)
        {
            // A None target, as the top page sets it, closes the socket first and only then moves
            // to the main page scene.
            StartCoroutine(SingletonMonoBehaviour<SocketManager>.Instance.
            SocketFullEnd(() =>
            {
                SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(
                    SceneName.MAINPAGE, true);
            }));
        }
        else
        {
            // Any other target is an arena page. For example, Ranking and Reward go back to Top,
            // and RoomIDInput goes back to RoomSelect.
            DisplayControlTransition(someDisplayType);
        }
    }

    private void DisplayButtonEventGotoOtherDisplay(ButtonType someType)
    {
        switch (someType)
        {
            case ButtonType.Top_GotoRanking:
                // The ranking page is shown only after its data arrives, because the Acd1120 reply
                // performs the page change.
                ConnectAcd1120();
                break;

            case ButtonType.Top_GotoReward:
                DisplayControlTransition(DisplayType.Reward);
                break;

            case ButtonType.Top_GotoFreeMatcing:
                // The battle type set here is read later by the lobby entry request (31 casual, 32
                // tournament) and by the result page title and streak display.
                SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype = BattleType.CASUAL;
                DisplayControlTransition(DisplayType.Matching);
                break;

            case ButtonType.Top_GotoClassMatcing:
                SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype = BattleType.TOURNAMENT;
                DisplayControlTransition(DisplayType.Matching);
                break;

            case ButtonType.Top_GotoPrivateMatcing:
                DisplayControlTransition(DisplayType.RoomSelect);
                break;

            case ButtonType.Matching_Cancel:
                // A cancel goes ahead only while the cancel flag is Start or None. Stop means the
                // lobby entry has not succeeded yet, and Run or later means a cancel is already
                // under way. In both of those cases the gate is released and nothing else happens.
                if (flagMatchingCancelEvent >= FlagState.Run || flagMatchingCancelEvent == FlagState.Stop)
                {
                    flagBtnEventRun = false;
                    return;
                }

                // The cancel is not sent here. Lby1230 is marked Start and Lby1220Check sends it
                // on a later frame. The gate stays set until the cancel reply, or the page change
                // it causes, clears it.
                FlagDirectSetting(ref flagMatchingCancelEvent, FlagState.Run);
                FlagDirectSetting(ref flagLby1230Event, FlagState.Start);
                break;

            case ButtonType.RoomSelect_Entry:
                DisplayControlTransition(DisplayType.RoomIDInput);
                break;

            default:
                Debug.LogWarning("ArcadeVer2Manager ： DisplayButtonEventGotoOtherDisplay ： " + someType + " ： Switch Case Not Found!!");
                break;
        }
    }

    private void DisplayButtonEventRankingViewUpdate(ButtonType someType)
    {
        switch (someType)
        {
            case ButtonType.Ranking_TopPlayerView:
                // Switching between the top list and the player's own area starts again from the
                // first page.
                rankingViewRequestType = 0;
                rankingViewRequestPage = 0;
                break;

            case ButtonType.Ranking_MyselfView:
                rankingViewRequestType = 1;
                rankingViewRequestPage = 0;
                break;

            case ButtonType.Ranking_AfterView:
                rankingViewRequestPage++;
                break;

            case ButtonType.Ranking_FarAfterView:
                rankingViewRequestPage += 10;
                break;

            case ButtonType.Ranking_BeforeView:
                rankingViewRequestPage--;
                break;

            case ButtonType.Ranking_FarBeforeView:
                rankingViewRequestPage -= 10;
                break;

            default:
                Debug.LogWarning("ArcadeVer2Manager ： DisplayButtonEventRankingViewUpdate ： " + someType + " ：" +
                  " Switch Case Not Found!!");
                break;
        }

        // Clamps to the last page first, then to 0. Example: with 3 pages at page 1, FarAfter
        // gives 11, clamped to 2. FarBefore from page 2 gives -8, clamped to 0.
        if (rankingViewRequestPage >= rankingViewMaxPage - 1)
        {
            rankingViewRequestPage = rankingViewMaxPage - 1;
        }
        else if (rankingViewRequestPage <= 0)
        {
            rankingViewRequestPage = 0;
        }

        var rankingPage = displayObjectList[(int)DisplayType.Ranking].GetComponent<ArcadeVer2Ranking>();
        // The page label is shown 1-based. It is updated before the request, and the reply then
        // rebuilds the whole page.
        rankingPage.txtPage.SetText("{0} / {1}", rankingViewRequestPage + 1, rankingViewMaxPage);

        ConnectAcd1120();
    }

    private void DisplayButtonEventRewardViewUpdate(ButtonType someType)
    {
        // Only rebuilds the list from the cached Acd1110 reward data. No request is needed, so the
        // gate is freed at once.
        PartsSettingRewardScrollItem(someType);

        flagBtnEventRun = false;
    }

    private void DisplayButtonEventReplayPopupOpen()
    {
        SettingAcceptance(DisplayType.None, PopupType.ReplaySelect);
    }

    private void DisplayButtonEventResultViewProgress()
    {
        // With no rewards, the reward page is skipped and the top info is reloaded, which returns
        // to the top page.
        if (!CheckReward())
        {
            ConnectAcd1110();
        }
        else
        {
            DisplayControlTransition(DisplayType.ResultReward);
        }
    }

    private void DisplayButtonEventResultRewardViewProgress()
    {
        ConnectAcd1110();
    }

    private void DisplayButtonEventCreateRoom()
    {
        ConnectPrm1210();
    }

    private void DisplayButtonEventRoomIDInput(int someOperationNumber)
    {
        // Clearボタン押下イベント
        if (someOperationNumber == -1)
        {
            // Clear removes only the last digit, like a backspace. On an empty entry it does
            // nothing.
            if (inputRoomId.Count != 0)
            {
                inputRoomId.RemoveAt(inputRoomId.Count - 1);
                RoomIdInputDisplayViewUpdate();
            }
        }
        // 入力決定イベント
        else if (someOperationNumber == -2)
        {
            // Decision sends the join request only when all six digits are entered. A shorter
            // entry is ignored without a message.
            if (inputRoomId.Count >= inputRoomIdMaxCount)
            {
                ConnectPrm1220();
            }
        }
        // ルームＩＤ入力イベント
        else
        {
            // Digits typed after the sixth are ignored.
            if (inputRoomId.Count < inputRoomIdMaxCount)
            {
                inputRoomId.Add(someOperationNumber);
                RoomIdInputDisplayViewUpdate();
            }
        }

        // All three inputs are handled here without waiting on anything, so the gate is freed
        // right away, even while a join request is in flight.
        flagBtnEventRun = false;
    }

    private void DisplayButtonEventOpenPopup(ButtonType someType)
    {
        // The popup setup methods free the gate themselves once the popup is open.
        switch (someType)
        {
            case ButtonType.Room_OpenRoomExpelConfirm:
                SettingAcceptance(DisplayType.None, PopupType.RoomExpelConfirm);
                break;

            case ButtonType.Room_OpenMessageSelect:
                SettingAcceptance(DisplayType.None, PopupType.MessageSelect);
                break;

            case ButtonType.Room_OpenDeckSelect:
                SettingAcceptance(DisplayType.None, PopupType.DeckSelect);
                break;

            default:
                Debug.LogWarning("ArcadeVer2Manager ： DisplayButtonEventOpenPopup ： " + someType +
                    " ： Switch Case Not Found!!");
                break;
        }
    }

    private void DisplayButtonEventCooperation(ButtonType someType)
    {
        // The room number is stored in a shared static and used as the share text. It is
        // URL-escaped before being added to the link opened in the browser.
        RecpeIDSetter.RecipeidStatic = nodeDataPRM1280.room_num.ToString();

        // Facebook連携時
        if (someType == ButtonType.Room_FacebookCooperation)
        {
            // The Facebook branch only logs.
            Debug.Log("Facebook連携は現状未実装");
        }
        // Line連携時
        else if (someType == ButtonType.Room_LineCooperation)
        {
            Application.OpenURL("http://line.naver.jp/R/msg/text/?" + WWW.EscapeURL(RecpeIDSetter.RecipeidStatic, Encoding.UTF8));
        }
        // Twitter連携時
        else if (someType == ButtonType.Room_TwitterCooperation)
        {
            Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(RecpeIDSetter.RecipeidStatic));
        }

        // Opening a link does not wait on anything, so the gate is freed here.
        flagBtnEventRun = false;
    }
    private void DisplayButtonEventChangePreparation()
    {
        // The gate is released in the reply callback, after the ready state has been sent and
        // handled.
        ConnectPrm1240(() =>
        {
            flagBtnEventRun = false;
        });
    }

    private void DisplayButtonEventOpenDeckSelectPopup()
    {
        // Refreshes the room state first. The deck popup opens only if that reply leaves the room
        // in its normal state.
        ConnectPrm1260();
    }

    private void PopupButtonEventClose(ButtonType someType)
    {
        // Each close button maps to one popup. ModalControl logs a warning if that popup is not
        // tracked.
        switch (someType)
        {
            case ButtonType.RoomMatchErrorReport_OK:
                ModalControl(false, PopupType.RoomMatchErrorReport);
                break;

            case ButtonType.RoomExitConfirm_Cancel:
                ModalControl(false, PopupType.RoomExitConfirm);
                break;

            case ButtonType.RoomDissolutionConfirm_Cancel:
                ModalControl(false, PopupType.RoomDissolutionConfirm);
                break;

            case ButtonType.RoomDissolutionReport_OK:
                ModalControl(false, PopupType.RoomDissolutionReport);
                break;

            case ButtonType.RoomExpelConfirm_Cancel:
                ModalControl(false, PopupType.RoomExpelConfirm);
                break;

            case ButtonType.RoomExpelReportForOwner_OK:
                ModalControl(false, PopupType.RoomExpelReportForOwner);
                break;

            case ButtonType.RoomExpelReportForGuest_OK:
                ModalControl(false, PopupType.RoomExpelReportForGuest);
                break;

            case ButtonType.MessageSelect_Close:
                ModalControl(false, PopupType.MessageSelect);
                break;

            case ButtonType.RoomCreateFailure_OK:
                ModalControl(false, PopupType.RoomCreateFailure);
                break;

            case ButtonType.ReplaySelect_Close:
                ModalControl(false, PopupType.ReplaySelect);
                break;

            default:
                Debug.Log("ArenaSceneManager : PopupButtonEventClose : " + someType + " : Switch Case Not Found!!");
                break;
        }

        flagBtnEventRun = false;
    }

    private void PopupButtonEventRoomExit()
    {
        // Polling is stopped and the room state fetched on demand, so the leave decision uses
        // current data.
        Prm1280CheckSetting(FlagState.Stop);
        ConnectPrm1280(() =>
        {
            // For results 11 and 12, ConnectPrmCommon has already started the leave flow, so the
            // leave request is sent here only in other cases, and only while the player is still
            // listed in the room.
            if (nodeDataPRM1280.result != 11 && nodeDataPRM1280.result != 12 && CheckRoom(true))
            {
                ConnectPrm1230();
            }
            else
            {
                ModalControl(false, PopupType.RoomExpelConfirm);
            }
        });
    }

    private void PopupButtonEventRoomDissolution()
    {
        Prm1280CheckSetting(FlagState.Stop);
        ConnectPrm1280(() =>
        {
            // As with exit, results 11 and 12 already trigger the leave flow inside
            // ConnectPrmCommon, so only other results send it here.
            if (nodeDataPRM1280.result != 11 && nodeDataPRM1280.result != 12)
            {
                ConnectPrm1230();
            }
            else
            {
                ModalControl(false, PopupType.RoomDissolutionConfirm);
            }
        });
    }

    private void PopupButtonEventRoomExpel()
    {
        Prm1280CheckSetting(FlagState.Stop);
        ConnectPrm1280(() =>
        {
            // Expelling needs another member in the lobby. With nobody else listed, the confirm
            // popup closes and the gate is freed.
            if (CheckRoom(false))
            {
                ConnectPrm1270();
            }
            else
            {
                ModalControl(false, PopupType.RoomExpelConfirm);
                flagBtnEventRun = false;
            }
        });
    }

    private void PopupButtonEventMessageSelect(int someMessageNumber)
    {
        messageSelectNumber = someMessageNumber;
        ConnectPrm1250();
    }

    private void PopupButtonEventDeckTypeChange(int someDeckType)
    {
        // 0 (structure deck) shows the structure list and any other value the basic list. The
        // popup itself ignores a switch to the tab already shown.
        DeckSelectPopupViewUpdate(someDeckType == 0 ? true : false, false);
        flagBtnEventRun = false;
    }

    private void PopupButtonEventDeckSelect(UserDeckData someSelectDeckData)
    {
        // Stored before sending, because RequestDataSetting reads deck_id from this field when
        // building the Prm1262 body.
        selectDeckdata = someSelectDeckData;
        ConnectPrm1262();
    }

    private void PopupButtonEventDeckSelectClose()
    {
        // Closing also goes through the server (Prm1264). Its reply closes the popup and frees the
        // gate.
        ConnectPrm1264();
    }

    private void PopupButtonEventReplayTypeChange(int someReplayType)
    {
        // 0 (myself) maps to false and loads the player's own list. 1 maps to true and loads the
        // top player list. The gate is freed when the list reply arrives, or at once if the tab is
        // unchanged.
        ReplaySelectPopupViewUpdate(someReplayType == 0 ? false : true, false);
    }

    private void PopupButtonEventReplaySelect(int someSelectReplayNum)
    {
        Debug.Log("ArenaSceneManager : PopupButtonEventReplaySelect : Replay Number = " + nodedataREP1110Or1130.replay_list[someSelectReplayNum].replay_id);
        // The popup row index selects the replay. Its id, the current list type and REPLAY mode go
        // to UserData for the battle scene, and the popup closes before the scene change.
        var replayData = nodedataREP1110Or1130.replay_list[someSelectReplayNum];
        SingletonMonoBehaviour<UserData>.Instance.replayId = replayData.replay_id;
        SingletonMonoBehaviour<UserData>.Instance.replayType = replayType;
        SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.REPLAY;
        ModalControl(false, PopupType.ReplaySelect);
        GotoBattleScene();
    }

    private void PopupButtonEventReplayProfile(string someUserCode)
    {
        // Opened outside createModalList, so this modal is not tracked and the gate is freed right
        // away.
        var modal = ModalWindow.ModalObject(profileModal);
        modal.GetComponent<ProfileModal>().Init(someUserCode);
        flagBtnEventRun = false;
    }

    private void SettingAcceptance(DisplayType someDisplayType = DisplayType.None, PopupType somePopupType = PopupType.None)
    {
        // Exactly one of the two arguments must be set. If both are None or both are set, a log is
        // written and nothing happens.
        if ((someDisplayType == DisplayType.None && somePopupType == PopupType.None) ||
            (someDisplayType != DisplayType.None && somePopupType != PopupType.None))
        {
            Debug.Log(("ArcadeVer2Manager ： SettingAcceptance ： Argument is invalid!!").Yellow());
            return;
        }

        if (someDisplayType != DisplayType.None)
        {
            Dictionary<DisplayType, Action> actionDictionary = new Dictionary<DisplayType, Action>()
            {
                { DisplayType.Top, () => DisplaySettingForTop() },
                { DisplayType.Ranking, () => DisplaySettingForRanking() },
                { DisplayType.Reward, () => DisplaySettingForReward() },
                { DisplayType.Matching, () => DisplaySettingForMatching() },
                { DisplayType.Opponent, () => DisplaySettingForOpponent() },
                { DisplayType.Result, () => DisplaySettingForResult() },
                { DisplayType.ResultReward, () => DisplaySettingForResultReward() },
                { DisplayType.RoomSelect, () => DisplaySettingForRoomSelect() },
                { DisplayType.RoomIDInput, () => DisplaySettingForRoomIDInput() },
                { DisplayType.Room, () => DisplaySettingForRoom() },
            };

            if (actionDictionary.ContainsKey(someDisplayType))
            {
                // ディスプレイの表示操作中はボタン操作ができない状態にしておく
                flagDisplaySetup = false;
                // nowDisplayType is set before the setup runs, because DisplaySettingAfter shows
                // the page object chosen by this value.
                nowDisplayType = someDisplayType;
                actionDictionary[nowDisplayType]();
                Debug.Log("ArcadeVer2Manager ： SettingAcceptance ： " + someDisplayType);
            }
            else
            {
                Debug.LogWarning("ArcadeVer2Manager ： SettingAcceptance ： " + someDisplayType + " ： Dictionary Key Not Found!!");
            }
        }
        else
        {
            Dictionary<PopupType, Action> actionDictionary = new Dictionary<PopupType, Action>()
            {
                { PopupType.RoomMatchErrorReport, () => PopupSettingForRoomMatchErrorReport() },
                { PopupType.RoomExitConfirm, () => PopupSettingForRoomExitConfirm() },
                { PopupType.RoomDissolutionConfirm, () => PopupSettingForRoomDissolutionConfirm() },
                { PopupType.RoomDissolutionReport, () => PopupSettingForRoomDissolutionReport() },
                { PopupType.RoomExpelConfirm, () => PopupSettingForRoomExpelConfirm() },
                { PopupType.RoomExpelReportForOwner, () => PopupSettingForRoomExpelReportForOwner() },
                { PopupType.RoomExpelReportForGuest, () => PopupSettingForRoomExpelReportForGuest() },
                { PopupType.MessageSelect, () => PopupSettingForMessageSelect() },
                { PopupType.DeckSelect, () => PopupSettingForDeckSelect() },
                { PopupType.RoomCreateFailure, () => PopupSettingForRoomCreateFailure() },
                { PopupType.ReplaySelect, () => PopupSettingForReplaySelect() },
            };

            // Popups open over the current page. nowDisplayType and flagDisplaySetup are left
            // untouched.
            if (actionDictionary.ContainsKey(somePopupType))
            {
                actionDictionary[somePopupType]();
                Debug.Log("ArcadeVer2Manager ： SettingAcceptance ： " + somePopupType);
            }
            else
            {
                Debug.LogWarning("ArcadeVer2Manager ： SettingAcceptance ： " + somePopupType + " ： Dictionary Key Not Found!!");
            }
        }
    }

    /// <summary>
    /// タイトル表示設定
    /// </summary>    
    private void CommonSettingSceneTitle(string someSceneTitle)
    {
        headerObject.GetComponent<Header>().SettingTitleView(someSceneTitle);
    }

    /// <summary>
    /// 戻るボタン表示イベント設定
    /// </summary>    
    private void CommonSettingBackButton(DisplayType someDisplayType)
    {
        // Listeners are cleared first, so the back button never holds targets from earlier pages.
        btnBack.onClick.RemoveAllListeners();
        btnBack.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_Back, someDisplayType));
    }

    /// <summary>
    /// 表示時の設定を省略して設定する
    /// </summary>    
    private void DisplaySettingAbridgedEdition(string someSceneTitle, DisplayType someBackBtnDisplayType, bool someBackBtnActive, bool someFooterActive, System.Action someSettingAction)
    {
        // Fixed order: title, back target, visibility of the back button and footer, then the page
        // setup, which must end by calling DisplaySettingAfter.
        CommonSettingSceneTitle(someSceneTitle);
        CommonSettingBackButton(someBackBtnDisplayType);

        // Active states change only when they differ from the wanted value.
        if (btnBack.gameObject.activeSelf != someBackBtnActive)
        {
            btnBack.gameObject.SetActive(someBackBtnActive);
        }

        if (SingletonMonoBehaviour<SceneController>.Instance.Footer.activeSelf != someFooterActive)
        {
            SingletonMonoBehaviour<SceneController>.Instance.Footer.SetActive(someFooterActive);
        }

        someSettingAction();
    }

    /// <summary>
    /// 表示変更処理の最後に処理することをまとめた専用メソッド
    /// </summary>
    private void DisplaySettingAfter()
    {
        // The page object is switched on first, and only then are both flags set, so SceneStart
        // and new button presses wait until the page is visible.
        Action settingendAction = () =>
        {
            flagDisplaySetup = true;

            flagBtnEventRun = false;
        };

        // 新規オブジェクト表示
        DisplayControlBase(nowDisplayType, null, settingendAction);
    }

    private void DisplaySettingForTop()
    {
        // Back target None sends back to the main page scene. The back button is hidden and the
        // footer shown on this page.
        DisplaySettingAbridgedEdition("アリーナ", DisplayType.None, false, true, () =>
        {
            ArcadeVer2Top arcadeVer2Top = displayObjectList[(int)DisplayType.Top].GetComponent<ArcadeVer2Top>();

            // ランキングへ進むボタンが押下された場合はアリーナランキングの表示EventをAcceptanceする
            arcadeVer2Top.SettingBtnRankingEvent(() => ButtonEventAcceptance(ButtonType.Top_GotoRanking));

            // 報酬ページへ進むボタンが押下された場合は報酬ページ表示EventをAcceptanceする
            arcadeVer2Top.SettingBtnRewardEvent(() => ButtonEventAcceptance(ButtonType.Top_GotoReward));

            // フリーマッチ開始ボタンが押下された場合はフリーマッチページ表示EventをAcceptanceする
            arcadeVer2Top.SettingBtnFreeMatchEvent(() => ButtonEventAcceptance(ButtonType.Top_GotoFreeMatcing));

            // ランクマッチ開始ボタンが押下された場合はランクマッチページ表示EventをAcceptanceする
            arcadeVer2Top.SettingBtnClassMatchEvent(() => ButtonEventAcceptance(ButtonType.Top_GotoClassMatcing));

            // プライベートマッチ開始ボタンが押下された場合はプライベートマッチページ表示EventをAcceptanceする
            arcadeVer2Top.SettingBtnPrivateMatchEvent(() => ButtonEventAcceptance(ButtonType.Top_GotoPrivateMatcing));

            // リプレイ起動ボタンが押下された場合はリプレイポップアップ表示EventをAcceptanceする
            arcadeVer2Top.SettingBtnReplayEvent(() => ButtonEventAcceptance(ButtonType.Top_OpenReplayPopup));

            // 開催日程用テキスト設定
            DateTime openDateTime = UnixTime.FromUnixTime(nodeDataACD1110.open_date);
            DateTime closeDateTime = UnixTime.FromUnixTime(nodeDataACD1110.close_date);
            // Shows opening and closing time as month/day/hour:minute, each part padded to two
            // digits.
            arcadeVer2Top.txtPeriod.SetText("{0:D2}/{1:D2}/{2:D2}:{3:D2} ~ {4:D2}/{5:D2}/{6:D2}:{7:D2}",
                openDateTime.Month, openDateTime.Day, openDateTime.Hour, openDateTime.Minute,
                closeDateTime.Month, closeDateTime.Day, closeDateTime.Hour, closeDateTime.Minute);

            // グレード画像設定
            arcadeVer2Top.imgGrade.sprite = spriteGrade[nodeDataACD1110.grade - 1];
            // SetNativeSize resizes the image to the emblem sprite, because the emblems may differ
            // in size.
            arcadeVer2Top.imgGrade.SetNativeSize();

            // グレード用テキスト設定
            List<string> gradeString = new List<string>(new string[]
            {
                "GRADE １０",
                "GRADE ９",
                "GRADE ８",
                "GRADE ７",
                "GRADE ６",
                "GRADE ５",
                "GRADE ４",
                "GRADE ３",
                "GRADE ２",
                "GRADE １",
                "GRADE Ｌ",
            });

            // グレードに応じたランクマッチテキストの色
            List<string> textColor = new List<string>(new string[]
            {
                "#AE7C6AFF",
                "#96A3ABFF",
                "#D3C500FF",
                "#FF9800FF",
                "#5BDFA3FF",
            });

            // グレードに応じてランクマッチテキストの色を変更
            var textColorNumber =
                (1 <= nodeDataACD1110.grade && nodeDataACD1110.grade <= 3) ? 0 :
                (4 <= nodeDataACD1110.grade && nodeDataACD1110.grade <= 6) ? 1 :
                (7 <= nodeDataACD1110.grade && nodeDataACD1110.grade <= 9) ? 2 :
                (nodeDataACD1110.grade == 10) ? 3 : 4;

            // Grades count up while the label counts down: grade 1 shows GRADE 10, grade 10 shows
            // GRADE 1 and grade 11 shows GRADE L. Colors group grades 1–3, 4–6 and 7–9, grade 10
            // has its own, and anything else takes the last. Example: grade 5 shows GRADE 6 in
            // color index 1.
            arcadeVer2Top.txtGrade.SetText(gradeString[nodeDataACD1110.grade - 1].Coloring(textColor[textColorNumber]));
            arcadeVer2Top.txtRankMatchBase.SetText("ランクマッチ".Coloring(textColor[textColorNumber]));

            // ランキング、トロフィー用テキスト設定
            arcadeVer2Top.txtRanking.SetText(nodeDataACD1110.ranking == 0 ? "未到達" : nodeDataACD1110.ranking + "位");

            // A ranking of 0 means not yet ranked. The ranking block is hidden and normal trophy
            // points are shown. Once ranked, the L trophy points (point_l) are shown instead.
            arcadeVer2Top.rankingViewParent.SetActive(nodeDataACD1110.ranking == 0 ? false : true);

            arcadeVer2Top.txtTrophyBase.SetText("{0}", nodeDataACD1110.ranking == 0 ? "獲得トロフィー" : "獲得Ｌトロフィー");
            arcadeVer2Top.txtTrophy.SetText("{0}pt", nodeDataACD1110.ranking == 0 ? nodeDataACD1110.point : nodeDataACD1110.point_l);

            // デッキ選択モジュールをセットアップする
            arcadeVer2Top.deckSelectModule.GetComponent<DeckSelectModule>().Init(false);

            // 次グレード昇格条件表示用モジュールをセットアップする
            arcadeVer2Top.nextGradeInfoModule.Init(nodeDataACD1110.ranking == 0 ? nodeDataACD1110.point : nodeDataACD1110.point_l, nodeDataACD1110.grade);

            DisplaySettingAfter();
        });
    }

    private void DisplaySettingForRanking(System.Action someSettingEndAction = null)
    {
        // Back returns to Top. The footer stays visible.
        DisplaySettingAbridgedEdition("ランキング", DisplayType.Top, true, true, () =>
        {
            ArcadeVer2Ranking arcadeVer2Ranking = displayObjectList[(int)DisplayType.Ranking].GetComponent<ArcadeVer2Ranking>();

            // ランキングボタンが押下された場合はアリーナランキングの表示EventをAcceptanceする
            arcadeVer2Ranking.SettingBtnTopPlayerRankingEvent(() => ButtonEventAcceptance(ButtonType.Ranking_TopPlayerView));

            // 自分ランキングボタンが押下された場合は自分のランキング箇所の表示EventをAcceptanceする
            arcadeVer2Ranking.SettingBtnMyRankingEvent(() => ButtonEventAcceptance(ButtonType.Ranking_MyselfView));

            // 1ページ後へ進むボタンが押下された場合は1ページ後へ進む箇所の表示EventをAcceptanceする
            arcadeVer2Ranking.SettingBtnAfterPageEvent(() => ButtonEventAcceptance(ButtonType.Ranking_AfterView));

            // 1ページ前へ戻るボタンが押下された場合は1ページ前へ戻る箇所の表示EventをAcceptanceする
            arcadeVer2Ranking.SettingBtnBeforePageEvent(() => ButtonEventAcceptance(ButtonType.Ranking_BeforeView));

            // ボタンを操作不可にする
            arcadeVer2Ranking.btnBeforePage.interactable = rankingViewRequestPage == 0 ? false : true;
            // The previous button is disabled on the first page and the next button on the last.
            // Only the list button not currently shown is enabled.
            arcadeVer2Ranking.btnAfterPage.interactable = rankingViewRequestPage == rankingViewMaxPage - 1 ? false : true;
            arcadeVer2Ranking.btnTopPlayerRanking.interactable = rankingViewRequestType == 0 ? false : true;
            arcadeVer2Ranking.btnMyRanking.interactable = rankingViewRequestType == 0 ? true : false;
            arcadeVer2Ranking.txtPage.SetText("{0} / {1}", (rankingViewRequestPage + 1), rankingViewMaxPage);

            // ランキング配下のScrollItemセットアップ
            StartCoroutine(PartsSettingRankingScrollItem());

            // The rows are built by a coroutine that finishes a frame later, after this call has
            // already marked setup done.
            DisplaySettingAfter();
        });
    }

    private void DisplaySettingForReward(System.Action someSettingEndAction = null)
    {
        // Always opens on the grade-reaching tab.
        DisplaySettingAbridgedEdition("報酬", DisplayType.Top, true, true, () =>
        {
            ArcadeVer2Reward arcadeVer2Reward = displayObjectList[(int)DisplayType.Reward].GetComponent<ArcadeVer2Reward>();

            // グレード到達報酬が押下された場合はアリーナ報酬の表示EventをAcceptanceする
            arcadeVer2Reward.SettingBtnGradeReachingRewardEvent(() => ButtonEventAcceptance(ButtonType.Reward_GradeReaching));

            // ランキング報酬が押下された場合はアリーナ報酬の表示EventをAcceptanceする
            arcadeVer2Reward.SettingBtnRankingRewardEvent(() => ButtonEventAcceptance(ButtonType.Reward_Ranking));

            // グレード評価報酬が押下された場合はアリーナ報酬の表示EventをAcceptanceする
            arcadeVer2Reward.SettingBtnGradeEvaluationRewardEvent(() => ButtonEventAcceptance(ButtonType.Reward_GradeEvaluation));

            // 報酬配下のScrollItemセットアップ
            PartsSettingRewardScrollItem(ButtonType.Reward_GradeReaching);

            DisplaySettingAfter();
        });
    }

    private void DisplaySettingForMatching(System.Action someSettingEndAction = null)
    {
        // The back button and footer are hidden, so cancel is the only way out of matching.
        DisplaySettingAbridgedEdition("マッチング中", DisplayType.Top, false, false, () =>
        {
            ArcadeVer2Matching arcadeVer2Matching = displayObjectList[(int)DisplayType.Matching].GetComponent<ArcadeVer2Matching>();

            // キャンセルボタンが押下された場合はキャンセルＥｖｅｎｔをAcceptanceする
            arcadeVer2Matching.SettingBtnCancelEvent(() => ButtonEventAcceptance(ButtonType.Matching_Cancel));

            // Setup is marked done before the lobby entry is sent, so the gate is free while
            // matching runs and cancel can be pressed.
            DisplaySettingAfter();

            // On a reconnect the lobby entry was made before, so cancel is allowed at once and
            // status polling resumes on the next frame.
            if (SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect)
            {
                FlagDirectSetting(ref flagMatchingCancelEvent, FlagState.Start);

                // マッチング状態を監視する
                Lby1220CheckSetting(FlagState.Run, true);
            }
            else
            {
                // Cancel stays refused (Stop) until the Lby1210 reply sets Start.
                FlagDirectSetting(ref flagMatchingCancelEvent, FlagState.Stop);

                // ロビー入室通信
                ConnectLby1210();
            }
        });
    }

    private void DisplaySettingForOpponent(System.Action someSettingEndAction = null)
    {
        DisplaySettingAbridgedEdition("対戦相手決定", DisplayType.Top, false, false, () =>
        {
            ArcadeVer2Opponent arcadeVer2Opponent = displayObjectList[(int)DisplayType.Opponent].GetComponent<ArcadeVer2Opponent>();

            // The first lobby entry that is not the player is taken as the opponent.
            var oppoent = nodeDataMch1110.lobby.Find(x => x.guid != SingletonMonoBehaviour<UserData>.Instance.UserID);
            arcadeVer2Opponent.txtName.SetText(oppoent.name);
            arcadeVer2Opponent.txtJobRank.SetText(oppoent.lv);

            // 対戦相手のアイコン画像を設定する
            SetCharaSprite(ref arcadeVer2Opponent.imgChara, 3, oppoent.job_id);

            // The page is shown first, then the scene waits 3 s before moving to battle.
            DisplaySettingAfter();

            // ３秒待機後に戦闘シーンへ遷移する
            StartCoroutine(this.DelayMethod(3.0f, () =>
            {
                GotoBattleScene();
            }));
        });
    }

    private void DisplaySettingForResult(System.Action someSettingEndAction = null)
    {
        DisplaySettingAbridgedEdition("バトルリザルト", DisplayType.Top, false, false, () =>
        {
            ArcadeVer2Result arcadeVer2Result = displayObjectList[(int)DisplayType.Result].GetComponent<ArcadeVer2Result>();

            // 戦闘結果確認ページへ進むボタンが押下された場合は報酬内容を表示するためのEventをAcceptaceする
            arcadeVer2Result.SettingBtnDisplayEvent(() => ButtonEventAcceptance(ButtonType.Result_Display));

            // The title follows the match type chosen on the top page: casual or rank.
            arcadeVer2Result.txtTitle.SetText(SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype == BattleType.CASUAL ? "フリーマッチ" : "ランクマッチ");
            arcadeVer2Result.imgEmblem.sprite = spriteGrade[nodeDataMBT1240.grade - 1];

            // win 1 shows the win image and 2 the lose image. Any other value shows neither.
            arcadeVer2Result.objWinImage.SetActive(nodeDataMBT1240.win == 1 ? true : false);
            arcadeVer2Result.objLoseImage.SetActive(nodeDataMBT1240.win == 2 ? true : false);

            int goldTotal = nodeDataMBT1240.gold;
            int goldGained = nodeDataMBT1240.reward.gold;

            // Grade L (11) reads point_l and every other grade reads point.
            int pointTotal = nodeDataMBT1240.grade == gradeL ? nodeDataMBT1240.point_l : nodeDataMBT1240.point;
            int pointGained = nodeDataMBT1240.reward.point;

            // gold is the total after the battle, so the before value is total minus gained.
            // Values above 9999999 are shown as 9999999+. Example: total 10000050 with 100 gained
            // shows 9999950 > 9999999+.
            if (goldGained == 0)
            {
                arcadeVer2Result.txtGold.SetText("0");
                arcadeVer2Result.txtGoldResultBefore.SetText(goldTotal > 9999999 ? "9999999+" : goldTotal.ToString());
                arcadeVer2Result.txtGoldArrow.SetText(string.Empty);
                arcadeVer2Result.txtGoldResultAfter.SetText(string.Empty);
            }
            else
            {
                arcadeVer2Result.txtGold.SetText("+" + goldGained);
                arcadeVer2Result.txtGoldResultBefore.SetText((goldTotal - goldGained > 9999999) ? "9999999+" : (goldTotal - goldGained).ToString());
                arcadeVer2Result.txtGoldArrow.SetText(">");
                arcadeVer2Result.txtGoldResultAfter.SetText(goldTotal > 9999999 ? "9999999+" : goldTotal.ToString());
            }

            // Points can fall. Example: gained -20 with total 80 shows -20 and 100 > 80.
            if (pointGained == 0)
            {
                arcadeVer2Result.txtTrophy.SetText("0");
                arcadeVer2Result.txtTrophyResultBefore.SetText(pointTotal);
                arcadeVer2Result.txtTrophyArrow.SetText(string.Empty);
                arcadeVer2Result.txtTrophyResultAfter.SetText(string.Empty);
            }
            else if (pointGained > 0)
            {
                arcadeVer2Result.txtTrophy.SetText("+" + pointGained);
                arcadeVer2Result.txtTrophyResultBefore.SetText(pointTotal - pointGained);
                arcadeVer2Result.txtTrophyArrow.SetText(">");
                arcadeVer2Result.txtTrophyResultAfter.SetText(pointTotal);
            }
            else
            {
                arcadeVer2Result.txtTrophy.SetText("-" + (-pointGained));
                arcadeVer2Result.txtTrophyResultBefore.SetText(pointTotal + (-pointGained));
                arcadeVer2Result.txtTrophyArrow.SetText(">");
                arcadeVer2Result.txtTrophyResultAfter.SetText(pointTotal);
            }

            // 昇格、降格する場合はテキストを表示する
            List<string> gradeString = new List<string>(new string[]
            {
                "10",
                "9",
                "8",
                "7",
                "6",
                "5",
                "4",
                "3",
                "2",
                "1",
                "L",
            });

            // gradeString holds 11 entries (grades 1–10 and L), so grade L (11) gives centerIndex
            // 10, the last entry.
            var centerIndex = nodeDataMBT1240.grade - 1;
            // A promotion came from the grade one below (one step left in gradeString), a demotion
            // from the grade one above. Example: promotion to grade 4 reads 8 → 7, and demotion to
            // grade 4 reads 6 → 7.
            var upIndex = centerIndex - 1;
            var downIndex = centerIndex + 1;

            // No announcement when the old grade would fall outside the list: a promotion to grade
            // 1 or a demotion to grade L. grade_promote 0 also gives empty text.
            if (nodeDataMBT1240.grade_promote == 1 && upIndex < 0)
            {
                arcadeVer2Result.txtAnnounce.SetText(string.Empty);
            }
            else if (nodeDataMBT1240.grade_promote == 2 && downIndex >= gradeString.Count)
            {
                arcadeVer2Result.txtAnnounce.SetText(string.Empty);
            }
            else
            {
                arcadeVer2Result.txtAnnounce.SetText(
                    nodeDataMBT1240.grade_promote == 0 ? string.Empty :
                    nodeDataMBT1240.grade_promote == 1 ? string.Format("グレード {0} → {1} に昇格しました！", gradeString[upIndex], gradeString[centerIndex]) :
                    string.Format("グレード {0} → {1} に降格しました！", gradeString[downIndex], gradeString[centerIndex]));
            }

            // 連勝情報はクラスマッチ時のみ表示する
            arcadeVer2Result.objStreak.gameObject.SetActive(false);

            // The streak block shows only for rank (tournament) matches, and only at 3 or more
            // wins in a row.
            if (SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype == BattleType.TOURNAMENT)
            {
                arcadeVer2Result.objStreak.gameObject.SetActive(nodeDataMBT1240.streak >= 3 ? true : false);
                arcadeVer2Result.txtStreak.SetText(nodeDataMBT1240.streak);
            }

            DisplaySettingAfter();
        });
    }

    private void DisplaySettingForResultReward(System.Action someSettingEndAction = null)
    {
        DisplaySettingAbridgedEdition("バトルリザルト", DisplayType.Top, false, false, () =>
        {
            ArcadeVer2ResultReward arcadeVer2ResultReward = displayObjectList[(int)DisplayType.ResultReward].GetComponent<ArcadeVer2ResultReward>();

            // 戦闘結果確認ページへ進むボタンが押下された場合は報酬内容を表示するためのEventをAcceptaceする
            arcadeVer2ResultReward.SettingBtnDisplayEvent(() => ButtonEventAcceptance(ButtonType.ResultReward_Display));

            #region 報酬取得処理
            // The six lists and the six labels below line up by position: job level, win/loss,
            // streak, points, grade reached, daily wins.
            List<List<RewardDefault>> amountRewardList = new List<List<RewardDefault>>(new List<RewardDefault>[]
            {
                nodeDataMBT1240.reward.j_reward,
                nodeDataMBT1240.reward.w_reward,
                nodeDataMBT1240.reward.s_reward,
                nodeDataMBT1240.reward.p_reward,
                nodeDataMBT1240.reward.g_reward,
                nodeDataMBT1240.reward.dw_reward,
            });

            // 表示時の条件名設定
            List<string> rewardNameString = new List<string>(new string[]
            {
                "ジョブＬＶアップ",
                "勝敗報酬",
                "連勝報酬",
                "ポイント報酬",
                "グレード達成報酬",
                "デイリー勝利数報酬",
            });

            #endregion

            #region 報酬内容設定処理

            // 報酬Scroll配下にすでに残っているオブジェクトがあればここで破棄しておく
            DestroyChildObject(arcadeVer2ResultReward.scrollContent);

            // The label index moves on for empty lists too, which keeps it aligned. Example: job
            // level list empty and win list with 2 items: the counter goes from 0 to 1 with no
            // row, and the win row takes label 1.
            int rewardNameCountNow = 0;

            foreach (List<RewardDefault> parentReward in amountRewardList)
            {
                if (parentReward.Count == 0)
                {
                    rewardNameCountNow++;
                    continue;
                }

                // 報酬用プレハブを発券
                GameObject scrollItem = Instantiate(arcadeVer2ResultReward.prefabScrollItem);

                scrollItem.SetActive(true);
                scrollItem.transform.SetParent(arcadeVer2ResultReward.scrollContent.transform, false);

                // 報酬プレハブ内の条件名設定
                scrollItem.GetComponent<ArcadeVer2ResultRewardScrollItem>().txtRewardType.SetText(rewardNameString[rewardNameCountNow]);

                foreach (RewardDefault reward in parentReward)
                {
                    GameObject scrollItemChild = Instantiate(arcadeVer2ResultReward.prefabScrollItemChild);

                    scrollItemChild.SetActive(true);
                    scrollItemChild.transform.SetParent(scrollItem.GetComponent<ArcadeVer2ResultRewardScrollItem>().rewardCase.transform, false);

                    var scriptResultRewardScrollItemChild = scrollItemChild.GetComponent<ArcadeVer2ResultRewardScrollItemChild>();

                    // カードであるか否かを判定し、表示要素を変更する
                    if (reward.type == "CARD")
                    {
                        // Card rewards show a card image built from the card master entry for the
                        // reward id. Other rewards show an icon sprite.
                        scriptResultRewardScrollItemChild.cardObjectParent.SetActive(true);
                        scriptResultRewardScrollItemChild.imgItemIcon.gameObject.SetActive(false);

                        GameObject newCard = Instantiate(cardImageUi);
                        newCard.transform.SetParent(scriptResultRewardScrollItemChild.cardObjectParent.transform, false);
                        newCard.transform.localPosition = new Vector3(0f, 0f, 0f);
                        newCard.transform.localScale = new Vector3(1f, 1f, 1f);
                        newCard.GetComponent<CardImageUI>().SetStatus(new CardStatus(CardStatus.CardStatusDic[reward.id].card_id, 1, 0, 0, 0, 0), CARD_IMAGE_TYPE.DEFAULT);
                    }
                    else
                    {
                        scriptResultRewardScrollItemChild.cardObjectParent.SetActive(false);
                        scriptResultRewardScrollItemChild.imgItemIcon.gameObject.SetActive(true);

                        SetItemSprite(ref scriptResultRewardScrollItemChild.imgItemIcon, reward.type, reward.id, reward.status);
                    }

                    SetItemSprite(ref scrollItemChild.GetComponent<ArcadeVer2ResultRewardScrollItemChild>().imgItemIcon,
                        reward.type, reward.id, reward.status);

                    // Each child shows its reward count.
                    scrollItemChild.GetComponent<ArcadeVer2ResultRewardScrollItemChild>().txtCount.SetText(reward.num);
                }

                rewardNameCountNow++;
            }

            #endregion

            DisplaySettingAfter();
        });
    }

    private void DisplaySettingForRoomSelect(System.Action someSettingEndAction = null)
    {
        // Back returns to Top. Back button and footer stay visible.
        DisplaySettingAbridgedEdition("プライベート", DisplayType.Top, true, true, () =>
        {
            ArcadeVer2RoomSelect arcadeVer2RoomSelect = displayObjectList[(int)DisplayType.RoomSelect].GetComponent<ArcadeVer2RoomSelect>();

            // ルーム入室ボタンが押された場合はルームＩＤ入力ページへ進むEventをAcceptanceする
            arcadeVer2RoomSelect.SettingBtnRoomEntryEvent(() => ButtonEventAcceptance(ButtonType.RoomSelect_Entry));

            // ルーム作成ボタンが押下された場合はルーム作成EventををAcceptanceする
            arcadeVer2RoomSelect.SettingBtnRoomCreateEvent(() => ButtonEventAcceptance(ButtonType.RoomSelect_Create));

            DisplaySettingAfter();
        });
    }

    private void DisplaySettingForRoomIDInput(System.Action someSettingEndAction = null)
    {
        // Back returns to the room select page.
        DisplaySettingAbridgedEdition("ルームＩＤ入力", DisplayType.RoomSelect, true, true, () =>
        {
            ArcadeVer2RoomIDInput arcadeVer2RoomIDInput = displayObjectList[(int)DisplayType.RoomIDInput].GetComponent<ArcadeVer2RoomIDInput>();

            // 数字入力ボタンが押下された場合は数字入力Eventををアクセプタンスする
            arcadeVer2RoomIDInput.SettingBtnInput0Event(() => ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 0));
            arcadeVer2RoomIDInput.SettingBtnInput1Event(() => ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 1));
            arcadeVer2RoomIDInput.SettingBtnInput2Event(() => ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 2));
            arcadeVer2RoomIDInput.SettingBtnInput3Event(() => ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 3));
            arcadeVer2RoomIDInput.SettingBtnInput4Event(() => ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 4));
            arcadeVer2RoomIDInput.SettingBtnInput5Event(() => ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 5));
            arcadeVer2RoomIDInput.SettingBtnInput6Event(() => ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 6));
            arcadeVer2RoomIDInput.SettingBtnInput7Event(() => ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 7));
            arcadeVer2RoomIDInput.SettingBtnInput8Event(() => ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 8));
            arcadeVer2RoomIDInput.SettingBtnInput9Event(() => ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 9));
            arcadeVer2RoomIDInput.SettingBtnClearEvent(() => ButtonEventAcceptance(ButtonType.RoomIDInput_Clear));
            arcadeVer2RoomIDInput.SettingBtnDecisionEvent(() => ButtonEventAcceptance(ButtonType.RoomIDInput_Decision));

            // Typed digits and the shown text are reset every time this page opens.
            inputRoomId.Clear();
            inputRoomId = new List<int>();
            arcadeVer2RoomIDInput.ResetText();

            DisplaySettingAfter();
        });
    }

    private void DisplaySettingForRoom(System.Action someSettingEndAction = null)
    {
        // Back presses on this page open a leave or dissolve confirmation instead of going to the
        // set target. See CommonButtonEventBack.
        DisplaySettingAbridgedEdition("対戦ルーム", DisplayType.RoomSelect, true, false, () =>
        {
            ArcadeVer2Room arcadeVer2Room = displayObjectList[(int)DisplayType.Room].GetComponent<ArcadeVer2Room>();

            // Button listeners are registered once per page object, and flagInit stays set on the
            // component across visits.
            if (!arcadeVer2Room.flagInit)
            {
                arcadeVer2Room.flagInit = true;

                // 連携ボタンプレハブが押下された場合はメッセージ送信ポップアップの表示EventをAcceptanceする
                arcadeVer2Room.SettingBtnLineLinkEvent(() => ButtonEventAcceptance(ButtonType.Room_LineCooperation));

                // 連携ボタンプレハブが押下された場合はメッセージ送信ポップアップの表示EventをAcceptanceする
                arcadeVer2Room.SettingBtnTwitterLinkEvent(() => ButtonEventAcceptance(ButtonType.Room_TwitterCooperation));

                // 追い出しボタンが押下された場合は追い出し確認ポップアップの表示EventをAcceptanceする
                arcadeVer2Room.SettingBtnExpelEvent(() => ButtonEventAcceptance(ButtonType.Room_OpenRoomExpelConfirm));

                //準備完了ボタンが押下された場合は準備完了イベントを呼び出す
                arcadeVer2Room.SettingBtnChangePreparationEvent(() => ButtonEventAcceptance(ButtonType.Room_ChangePreparation));

                // メッセージボタンが押下された場合はメッセージ送信ポップアップの表示EventをAcceptanceする
                arcadeVer2Room.SettingBtnMessageSelectEvent(() => ButtonEventAcceptance(ButtonType.Room_OpenMessageSelect));
            }

            // While the deck module runs its own selection, room buttons and back are disabled.
            // The second callback turns them on again.
            arcadeVer2Room.deckSelectModule.GetComponent<DeckSelectModule>().Init(true,
            () =>
            {
                arcadeVer2Room.PrivateRoomButtonsIntractable(false);
                btnBack.interactable = false;
            },
            () =>
            {
                arcadeVer2Room.PrivateRoomButtonsIntractable(true);
                btnBack.interactable = true;
            });

            // Room polling starts on the next frame, unless a leave request has already gone out.
            if (!flagPrm1230After)
            {
                Prm1280CheckSetting(FlagState.Run, true);
            }

            DisplaySettingAfter();
        });
    }

    private void PopupSettingForRoomMatchErrorReport()
    {
        // Every popup setup follows the same order: open and track the modal, wire its buttons
        // through ButtonEventAcceptance, fill its text, then free the gate.
        ModalControl(true, PopupType.RoomMatchErrorReport);

        ArcadeVer2CommonUsePopupAtOneButton modal = GetModalScript<ArcadeVer2CommonUsePopupAtOneButton>(PopupType.RoomMatchErrorReport);
        modal.SettingBtn1Event(() => ButtonEventAcceptance(ButtonType.RoomMatchErrorReport_OK));
        modal.ViewSetting("ルームマッチエラー", "ルームが見つかりませんでした" + "\n\n"
            + "存在しないルームＩＤか" + "\n"
            + "既にルームが解散されています", "OK");

        flagBtnEventRun = false;
    }

    private void PopupSettingForRoomExitConfirm()
    {
        ModalControl(true, PopupType.RoomExitConfirm);

        // Button 1 is cancel and button 2 confirms, as in every two-button popup here.
        ArcadeVer2CommonUsePopupAtTwoButton modal = GetModalScript<ArcadeVer2CommonUsePopupAtTwoButton>(PopupType.RoomExitConfirm);
        modal.SettingBtn1Event(() => ButtonEventAcceptance(ButtonType.RoomExitConfirm_Cancel));
        modal.SettingBtn2Event(() => ButtonEventAcceptance(ButtonType.RoomExitConfirm_Exit));
        modal.ViewSetting("ルーム退室", "ルームから退室しても" + "\n"
            + "よろしいでしょうか？", "キャンセル", "OK");

        flagBtnEventRun = false;
    }

    private void PopupSettingForRoomDissolutionConfirm()
    {
        ModalControl(true, PopupType.RoomDissolutionConfirm);

        ArcadeVer2CommonUsePopupAtTwoButton modal = GetModalScript<ArcadeVer2CommonUsePopupAtTwoButton>(PopupType.RoomDissolutionConfirm);
        modal.SettingBtn1Event(() => ButtonEventAcceptance(ButtonType.RoomDissolutionConfirm_Cancel));
        modal.SettingBtn2Event(() => ButtonEventAcceptance(ButtonType.RoomDissolutionConfirm_Dissolution));
        modal.ViewSetting("ルーム解散", "ルームを解散しても" + "\n"
            + "よろしいでしょうか？", "キャンセル", "OK");

        flagBtnEventRun = false;
    }

    private void PopupSettingForRoomDissolutionReport()
    {
        ModalControl(true, PopupType.RoomDissolutionReport);

        ArcadeVer2CommonUsePopupAtOneButton modal = GetModalScript<ArcadeVer2CommonUsePopupAtOneButton>(PopupType.RoomDissolutionReport);
        modal.SettingBtn1Event(() => ButtonEventAcceptance(ButtonType.RoomDissolutionReport_OK));
        modal.ViewSetting("確認", "ルームが解散されました", "OK");

        flagBtnEventRun = false;
    }

    private void PopupSettingForRoomExpelConfirm()
    {
        ModalControl(true, PopupType.RoomExpelConfirm);

        ArcadeVer2CommonUsePopupAtTwoButton modal = GetModalScript<ArcadeVer2CommonUsePopupAtTwoButton>(PopupType.RoomExpelConfirm);
        modal.SettingBtn1Event(() => ButtonEventAcceptance(ButtonType.RoomExpelConfirm_Cancel));
        modal.SettingBtn2Event(() => ButtonEventAcceptance(ButtonType.RoomExpelConfirm_Expel));
        modal.ViewSetting("追い出し", "ゲストをルームから追い出しても" + "\n"
            + "よろしいでしょうか？", "キャンセル", "OK");

        flagBtnEventRun = false;
    }

    private void PopupSettingForRoomExpelReportForOwner()
    {
        ModalControl(true, PopupType.RoomExpelReportForOwner);

        ArcadeVer2CommonUsePopupAtOneButton modal = GetModalScript<ArcadeVer2CommonUsePopupAtOneButton>(PopupType.RoomExpelReportForOwner);
        modal.SettingBtn1Event(() => ButtonEventAcceptance(ButtonType.RoomExpelReportForOwner_OK));
        modal.ViewSetting("確認", "ゲストをルームから追い出しました", "OK");

        flagBtnEventRun = false;
    }

    private void PopupSettingForRoomExpelReportForGuest()
    {
        ModalControl(true, PopupType.RoomExpelReportForGuest);

        ArcadeVer2CommonUsePopupAtOneButton modal = GetModalScript<ArcadeVer2CommonUsePopupAtOneButton>(PopupType.RoomExpelReportForGuest);
        modal.SettingBtn1Event(() => ButtonEventAcceptance(ButtonType.RoomExpelReportForGuest_OK));
        modal.ViewSetting("確認", "ルームから追い出されました", "OK");

        flagBtnEventRun = false;
    }

    private void PopupSettingForMessageSelect()
    {
        ModalControl(true, PopupType.MessageSelect);

        ArcadeVer2MessagePopup modal = GetModalScript<ArcadeVer2MessagePopup>(PopupType.MessageSelect);
        modal.SettingBtnCloseEvent(() => ButtonEventAcceptance(ButtonType.MessageSelect_Close));
        // The row index picked is passed on as the message number, which becomes message_id.
        modal.ViewSetting("メッセージ", messageList, (int selectNumber) => ButtonEventAcceptance(ButtonType.MessageSelect_Select, selectNumber));

        flagBtnEventRun = false;
    }

    private void PopupSettingForDeckSelect()
    {
        ModalControl(true, PopupType.DeckSelect);

        ArcadeVer2DeckSelectPopup modal = GetModalScript<ArcadeVer2DeckSelectPopup>(PopupType.DeckSelect);
        modal.SettingBtnStructureDeckEvent(() => ButtonEventAcceptance(ButtonType.DeckSelect_StructureDeck));
        modal.SettingBtnBasicDeckEvent(() => ButtonEventAcceptance(ButtonType.DeckSelect_BasicDeck));
        modal.SettingBtnCloseEvent(() => ButtonEventAcceptance(ButtonType.DeckSelect_Close));
        // Opens on the basic list (false) with the init flag, which skips the same-tab check.
        DeckSelectPopupViewUpdate(false, true);

        flagBtnEventRun = false;
    }

    private void PopupSettingForRoomCreateFailure()
    {
        ModalControl(true, PopupType.RoomCreateFailure);

        ArcadeVer2CommonUsePopupAtOneButton modal = GetModalScript<ArcadeVer2CommonUsePopupAtOneButton>(PopupType.RoomCreateFailure);
        modal.SettingBtn1Event(() => ButtonEventAcceptance(ButtonType.RoomCreateFailure_OK));
        modal.ViewSetting("確認", "現在混雑しています" + "\n" + "少し時間を置いてから再度お試し下さい", "OK");

        flagBtnEventRun = false;
    }

    private void PopupSettingForReplaySelect()
    {
        ModalControl(true, PopupType.ReplaySelect);

        ArcadeVer2ReplaySelectPopup modal = GetModalScript<ArcadeVer2ReplaySelectPopup>(PopupType.ReplaySelect);

        modal.Init(
            () => ButtonEventAcceptance(ButtonType.ReplaySelect_Close),
            () => ButtonEventAcceptance(ButtonType.ReplaySelect_Myself),
            () => ButtonEventAcceptance(ButtonType.ReplaySelect_TopPlayer)
            );
        // Reopens on the list last shown: the top player list when replayType is Others, otherwise
        // the player's own list.
        ReplaySelectPopupViewUpdate(replayType == ReplayType.Others ? true : false, true);

        flagBtnEventRun = false;
    }

    private IEnumerator PartsSettingRankingScrollItem()
    {
        var rankingPage = displayObjectList[(int)DisplayType.Ranking].GetComponent<ArcadeVer2Ranking>();
        // Destroy takes effect at the end of the frame, so the coroutine waits a frame before
        // adding rows. This keeps old and new rows from mixing.
        DestroyChildObject(rankingPage.scrollContent);
        yield return null;

        // Defaults come from the arena info. The row marked as the player's own (own_type 1)
        // overrides them.
        int myRanking = nodeDataACD1110.ranking;
        int myTrophy = nodeDataACD1110.point_l;

        foreach (var item in nodeDataACD1120.arcade_ranking)
        {
            GameObject scrollItem = Instantiate(rankingPage.prefabScrollItem);

            scrollItem.SetActive(true);
            scrollItem.transform.SetParent(rankingPage.scrollContent.transform, false);

            var scriptScrollItem = scrollItem.GetComponent<ArcadeVer2RankingScrollItem>();

            scriptScrollItem.txtRanking.SetText("{0}位", item.ranking);
            scriptScrollItem.txtName.SetText("{0}", item.name);
            scriptScrollItem.txtLevel.SetText("LV.{0}", item.lv);
            scriptScrollItem.txtTrophy.SetText("{0}pt", item.point);

            SetCharaSprite(ref scriptScrollItem.imgCharaIcon, 5, item.job_id);

            if (item.own_type == 1)
            {
                myRanking = item.ranking;
                myTrophy = item.point;
                scriptScrollItem.txtAnnounce.SetText("あなた");
            }
        }

        // Ranking 0 means not ranked yet.
        if (myRanking == 0)
        {
            rankingPage.txtRanking.SetText("未到達");
        }
        else
        {
            rankingPage.txtRanking.SetText("ランキング : {0}位", myRanking);
        }

        rankingPage.txtTrophy.SetText("Ｌトロフィー : {0}pt", myTrophy);
    }

    private void PartsSettingRewardScrollItem(ButtonType someButtonType)
    {
        ArcadeVer2Reward rewardPage = displayObjectList[(int)DisplayType.Reward].GetComponent<ArcadeVer2Reward>();

        // All three tabs are enabled, then the selected tab is disabled to mark it as current.
        rewardPage.btnGradeReachingReward.interactable = true;
        rewardPage.btnRankingReward.interactable = true;
        rewardPage.btnGradeEvaluationReward.interactable = true;

        DestroyChildObject(rewardPage.scrollContent);

        // グレード到達報酬の一覧
        if (someButtonType == ButtonType.Reward_GradeReaching)
        {
            rewardPage.btnGradeReachingReward.interactable = false;

            // An empty list leaves the cleared scroll empty.
            if (nodeDataACD1110.reward.g_reward.Count == 0)
            {
                return;
            }

            // 報酬用プレハブをループで増殖する
            foreach (var reward in nodeDataACD1110.reward.g_reward)
            {
                // 報酬用プレハブを発券
                GameObject scrollItem = Instantiate(rewardPage.prefabScrollItem);

                scrollItem.SetActive(true);
                scrollItem.transform.SetParent(rewardPage.scrollContent.transform, false);

                PartsSettingRewardScrollItemMain(ref scrollItem, string.Format(reward.grade_name), reward.reward);
            }
        }
        // ランキング報酬の一覧
        else if (someButtonType == ButtonType.Reward_Ranking)
        {
            rewardPage.btnRankingReward.interactable = false;

            if (nodeDataACD1110.reward.r_reward.Count == 0)
            {
                return;
            }

            // 報酬用プレハブをループで増殖する
            foreach (var reward in nodeDataACD1110.reward.r_reward)
            {
                // 報酬用プレハブを発券
                GameObject scrollItem = Instantiate(rewardPage.prefabScrollItem);

                scrollItem.SetActive(true);
                scrollItem.transform.SetParent(rewardPage.scrollContent.transform, false);

                // Rank band title, built from the reward's lower and upper ranks.
                PartsSettingRewardScrollItemMain(ref scrollItem, string.Format("{0}位 ~ {1}位", reward.lower, reward.upper), reward.reward);
            }
        }
        // グレード評価報酬の一覧
        else if (someButtonType == ButtonType.Reward_GradeEvaluation)
        {
            rewardPage.btnGradeEvaluationReward.interactable = false;

            if (nodeDataACD1110.reward.gr_reward.Count == 0)
            {
                return;
            }

            // 報酬用プレハブをループで増殖する
            foreach (var reward in nodeDataACD1110.reward.gr_reward)
            {
                // 報酬用プレハブを発券
                GameObject scrollItem = Instantiate(rewardPage.prefabScrollItem);

                scrollItem.SetActive(true);
                scrollItem.transform.SetParent(rewardPage.scrollContent.transform, false);

                PartsSettingRewardScrollItemMain(ref scrollItem, string.Format(reward.grade_name), reward.reward);
            }
        }
    }

    private void PartsSettingRewardScrollItemMain(ref GameObject someScrollItem, string someRewardTitle, List<RewardDefault> rewardList)
    {
        ArcadeVer2Reward rewardPage = displayObjectList[(int)DisplayType.Reward].GetComponent<ArcadeVer2Reward>();

        // One child object per reward item, placed under the row's reward case.
        foreach (var itemReward in rewardList)
        {
            // 報酬用プレハブを発券
            GameObject scrollItemChild = Instantiate(rewardPage.prefabScrollItemChild);

            scrollItemChild.SetActive(true);
            scrollItemChild.transform.SetParent(someScrollItem.GetComponent<ArcadeVer2RewardScrollItem>().rewardCase.transform, false);

            var scriptScrollItemChild = scrollItemChild.GetComponent<ArcadeVer2RewardScrollItemChild>();

            // カードであるか否かを判定し、表示要素を変更する
            if (itemReward.type == "CARD")
            {
                scriptScrollItemChild.cardObjectParent.SetActive(true);
                scriptScrollItemChild.imgItemIcon.gameObject.SetActive(false);

                GameObject newCard = Instantiate(cardImageUi);
                newCard.transform.SetParent(scriptScrollItemChild.cardObjectParent.transform, false);
                newCard.transform.localPosition = new Vector3(0f, 0f, 0f);
                newCard.transform.localScale = new Vector3(1f, 1f, 1f);
                newCard.GetComponent<CardImageUI>().SetStatus(new CardStatus(CardStatus.CardStatusDic[itemReward.id].card_id, 1, 0, 0, 0, 0), CARD_IMAGE_TYPE.DEFAULT);
            }
            else
            {
                scriptScrollItemChild.cardObjectParent.SetActive(false);
                scriptScrollItemChild.imgItemIcon.gameObject.SetActive(true);

                SetItemSprite(ref scriptScrollItemChild.imgItemIcon, itemReward.type, itemReward.id, itemReward.status);
            }

            SetItemSprite(ref scrollItemChild.GetComponent<ArcadeVer2RewardScrollItemChild>().imgItemIcon,
                itemReward.type, itemReward.id, itemReward.status);

            // Count shown with a multiplication sign.
            scrollItemChild.GetComponent<ArcadeVer2RewardScrollItemChild>().txtCount.SetText("×" + itemReward.num);
        }

        someScrollItem.GetComponent<ArcadeVer2RewardScrollItem>().txtCondition.SetText(someRewardTitle);
    }

    private void ConnectAcceptance<T>(ConnectionCode someConnectionCode, Action<T> someSuccessAction)
    {
        string codeString = string.Empty;

        #region ManagerConnectionCodeをDefaultConnectionCode用に変換

        // Maps the enum to the code string the server expects. The request body has the form
        // node_param: { code, then any extras }.
        switch (someConnectionCode)
        {
            case ConnectionCode.mch1110:
                codeString = "mch1110";
                break;

            case ConnectionCode.mch1211:
                codeString = "mch1211";
                break;

            case ConnectionCode.mch1220:
                codeString = "mch1220";
                break;

            case ConnectionCode.acd1110:
                codeString = "acd1110";
                break;

            case ConnectionCode.acd1120:
                codeString = "acd1120";
                break;

            case ConnectionCode.mbt1240:
                codeString = "mbt1240";
                break;

            case ConnectionCode.prm1210:
                codeString = "prm1210";
                break;

            case ConnectionCode.prm1220:
                codeString = "prm1220";
                break;

            case ConnectionCode.prm1230:
                codeString = "prm1230";
                break;

            case ConnectionCode.prm1240:
                codeString = "prm1240";
                break;

            case ConnectionCode.prm1250:
                codeString = "prm1250";
                break;

            case ConnectionCode.prm1260:
                codeString = "prm1260";
                break;

            case ConnectionCode.prm1262:
                codeString = "prm1262";
                break;

            case ConnectionCode.prm1264:
                codeString = "prm1264";
                break;

            case ConnectionCode.prm1270:
                codeString = "prm1270";
                break;

            case ConnectionCode.prm1280:
                codeString = "prm1280";
                break;

            case ConnectionCode.lby1210:
                codeString = "lby1210";
                break;

            case ConnectionCode.lby1220:
                codeString = "lby1220";
                break;

            case ConnectionCode.lby1230:
                codeString = "lby1230";
                break;

            case ConnectionCode.rep1110:
                codeString = "rep1110";
                break;

            case ConnectionCode.rep1130:
                codeString = "rep1130";
                break;

            default:
                Debug.LogWarning("ArenaSceneNetworkManager ： ConnectAcceptance ： " + someConnectionCode +
                    " ： Switch Case Not Found!!");
                break;
        }

        #endregion

        Dictionary<string, object> nodeParam = new Dictionary<string, object>()
        {
            // 指定したコードを基に、コードBodyを作成する
            {"code", codeString}
        };

        // RequestDataSetting adds extras per code, reading fields that callers set before sending.
        RequestDataSetting(someConnectionCode, ref nodeParam);

        Dictionary<string, object> postData = new Dictionary<string, object>()
        {
            {"node_param", nodeParam}
        };

        // The reply, typed as T, is handed to the caller's success callback.
        SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<T>(someConnectionCode, postData, (T Success) =>
        {
            someSuccessAction(Success);
        }, true);
    }

    private void RequestDataSetting(ConnectionCode someConnectionCode, ref Dictionary<string, object> someParam)
    {
        if (someConnectionCode == ConnectionCode.acd1120)
        {
            // Example: page 3 of the player's own area sends type 1 and offset 2.
            someParam.Add("type", rankingViewRequestType);// 報酬タイプはview項目によって変更を加えなくてはならない
            someParam.Add("offset", rankingViewRequestPage);
        }
        else if(someConnectionCode == ConnectionCode.prm1220)
        {
            // Room number built from the typed digits.
            someParam.Add("room_num", GetInputRoomNumber());
        }
        else if(someConnectionCode == ConnectionCode.prm1250)
        {
            someParam.Add("message_id", messageSelectNumber);
        }
        else if(someConnectionCode == ConnectionCode.prm1262)
        {
            someParam.Add("deck_id", selectDeckdata.deck_id);
        }
        else if(someConnectionCode == ConnectionCode.prm1270)
        {
            // The expel target is the first lobby member who is not the player.
            someParam.Add("tguid", nodeDataPRM1280.lobby.Find(data => data.guid != SingletonMonoBehaviour<UserData>.Instance.UserID).guid);
        }

        else if (someConnectionCode == ConnectionCode.lby1210)
        {
            // Casual 31, tournament 32, anything else 34. These are the same numbers
            // ReconnectBranchPoint reads back from battle_type.
            int numBattleType =
                SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype == BattleType.CASUAL ? 31 :
                SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype == BattleType.TOURNAMENT ? 32 : 34;

            someParam.Add("battle_type", numBattleType);
            someParam.Add("deck_id", SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID);
        }
    }

    private void ConnectAcd1110(Action someConnectEndAction = null)
    {
        // All pollers and the cancel gate are stopped before loading, so no lobby, matching or
        // room request keeps firing after leaving those pages.
        FlagDirectSetting(ref flagLby1220Event, FlagState.Stop);
        FlagDirectSetting(ref flagLby1230Event, FlagState.Stop);
        FlagDirectSetting(ref flagMch1110Event, FlagState.Stop);
        FlagDirectSetting(ref flagPrm1280Event, FlagState.Stop);
        FlagDirectSetting(ref flagMatchingCancelEvent, FlagState.Stop);

        ConnectAcceptance<NodeDataACD1110>(ConnectionCode.acd1110, (NodeDataACD1110 Success) =>
        {
            nodeDataACD1110 = Success;

            // ArcadeVer2Topページを表示する
            DisplayControlTransition(DisplayType.Top);
            // The back button may have been disabled in the room or at battle start, and the top
            // page needs it.
            btnBack.interactable = true;

            // 再入場した場合のみに保存する記載内容あり
            SingletonMonoBehaviour<UserData>.Instance.AwakeFromLine = SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type;

            // Closes popups that may be left from the room flow, if they are open. Checking first
            // avoids the not-found warning.
            if (createModalList.ContainsKey(PopupType.RoomExitConfirm))
            {
                ModalControl(false, PopupType.RoomExitConfirm);
            }

            if (createModalList.ContainsKey(PopupType.DeckSelect))
            {
                ModalControl(false, PopupType.DeckSelect);
            }

            if (createModalList.ContainsKey(PopupType.MessageSelect))
            {
                ModalControl(false, PopupType.MessageSelect);
            }

            // Leaving is complete, so the room page may poll again on a later visit.
            flagPrm1230After = false;

            // コネクト後実行処理があれば実行する
            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    private void ConnectAcd1120()
    {
        ConnectAcceptance<NodeDataACD1120>(ConnectionCode.acd1120, (NodeDataACD1120 Success) =>
        {
            // Max page is the ceiling of total divided by 30, using integer division. Total 61
            // gives 60/30 + 1 = 3, total 60 gives 59/30 + 1 = 2, and total 0 gives 1, because C#
            // truncates -1/30 to 0.
            nodeDataACD1120 = Success;

            // ページ枚数最大値設定
            rankingViewMaxPage = ((Success.total_num - 1) / 30) + 1;

            DisplayControlTransition(DisplayType.Ranking);
        });
    }

    private void ConnectLby1210()
    {
        ConnectAcceptance<NodeDataLBY1210>(ConnectionCode.lby1210, (NodeDataLBY1210 Success) =>
        {
            // Entry done: cancel is now allowed, and status polling starts on the next frame.
            FlagDirectSetting(ref flagMatchingCancelEvent, FlagState.Start);

            // マッチング状態を監視する
            Lby1220CheckSetting(FlagState.Run, true);
        });
    }

    private void ConnectLby1220()
    {
        ConnectAcceptance<NodeDataLBY1220>(ConnectionCode.lby1220, (NodeDataLBY1220 Success) =>
        {
            // Match started: stop cancel and polling, and hand the match branch to the socket
            // connect callback.
            if (Success.is_start == 1)
            {
                FlagDirectSetting(ref flagMatchingCancelEvent, FlagState.Stop);

                // キャンセルボタンを押していない時にこの箇所を通過した場合は通信停止
                Lby1220CheckSetting(FlagState.Stop);

                SingletonMonoBehaviour<SocketManager>.Instance.ConnectDone(() =>
                {
                    SocketConnectCompleteBranchPoint();
                });
            }
            else if (Success.result == 11 || Success.result == 16)
            {
                // Results 11 and 16 end the lobby wait: a cancel is sent directly, skipping the
                // Start step, and marked automatic so a not-found message follows.
                FlagDirectSetting(ref flagMatchingCancelEvent, FlagState.Stop);

                // キャンセルボタンを押していない時にこの箇所を通過した場合は通信停止
                Lby1220CheckSetting(FlagState.Stop);

                FlagDirectSetting(ref flagLby1230Event, FlagState.Run);
                ConnectLby1230(true);
            }
            else
            {
                // Any other reply keeps polling after a full 4 s.
                Lby1220CheckSetting(FlagState.Run);
            }
        });
    }

    private void ConnectLby1230(bool someAuto = false)
    {
        ConnectAcceptance<NodeDataLBY1230>(ConnectionCode.lby1230, (NodeDataLBY1230 Success) =>
        {
            // 14 means the cancel could not be done now (for example, a match is already forming).
            // Cancel goes back to Stop and the Lby1230 flag is cleared, so Lby1220 polling goes
            // on and the button gate is released.
            if (Success.result == 14)
            {
                FlagDirectSetting(ref flagMatchingCancelEvent, FlagState.Stop);
                FlagDirectSetting(ref flagLby1230Event, FlagState.Stop);
                flagBtnEventRun = false;
                return;
            }

            // SEを再生
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se120");

            // アリーナだと、自動でキャンセルの文言後にデータベースからユーザー情報を持ってくる
            SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect = false;

            // キャンセル成功
            ConnectAcd1110();

            // Shown only for the automatic cancel, after the top reload has been requested.
            if (someAuto)
            {
                ModalWindow.ModalOk("アリーナ", "マッチング相手が" + "\n" + "見つかりませんでした", null);
            }
        });
    }

    private void ConnectMch1110()
    {
        ConnectAcceptance<MCH1110>(ConnectionCode.mch1110, (MCH1110 Success) =>
        {
            nodeDataMch1110 = Success;

            // Started: private matches go straight to battle, while arena matches show the
            // opponent page, which moves to battle after 3 s. Each case records a tracking event.
            if (Success.is_start == 1)
            {
                SingletonMonoBehaviour<UserData>.Instance.MatchingID = Success.mid;
                if (SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype == BattleType.PRIVATE)
                {
                    com.adjust.sdk.Adjust.trackEvent(new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN_PRIVATE_MATCH"));
                    GotoBattleScene();
                }
                else
                {
                    com.adjust.sdk.Adjust.trackEvent(new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN_ARENA_MATCH"));
                    DisplayControlTransition(DisplayType.Opponent);
                }
            }

            // 対戦相手が見つからなかった場合は、mch1220で通信を終了する
            else if (Success.result == 12)
            {
                // 対戦相手探しに失敗した場合は、すでに終了の信号を受け取っているため、再通信不可とする
                SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect = false;

                // 通信停止
                ConnectMch1220();
            }
            else
            {
                // Not started yet: poll again after 1 s, keeping the running 30 s total.
                Mch1110CheckSetting(FlagState.Run);
            }
        });
    }

    private void ConnectMch1211(Action someConnectEndAction)
    {
        ConnectAcceptance<NodeData>(ConnectionCode.mch1211, (NodeData Success) => {
            // The entry reply's content is not read. It only triggers the next step.
            someConnectEndAction();
        });
    }

    private void ConnectMch1220()
    {
        ConnectAcceptance<NodeData>(ConnectionCode.mch1220, (NodeData Success) =>
        {
            // 14: matching is still running, so polling restarts on the next frame with a new 30 s
            // window.
            if(Success.result == 14)
            {
                Mch1110CheckSetting(FlagState.Run, true, true);
                return;
            }

            //  プライベートマッチの場合
            if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == 34)
            {
                // A room match (battle_type 34) goes back to the room page. Other matches close
                // the socket and return to the top page.
                DisplayControlTransition(DisplayType.Room);
            }
            else
            {
                // ソケット通信を終了してアリーナトップへ戻る
                SocketControllerCreate();
                ConnectAcd1110();
            }
        });
    }

    private void ConnectRep1110(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataREP1110Or1130>(ConnectionCode.rep1110, (NodeDataREP1110Or1130 Success) =>
        {
            // リプレイリストを取得
            // リプレイポップアップの設定は、この通信が行われた後に呼ばれる表示設定内で行う
            nodedataREP1110Or1130 = new NodeDataREP1110Or1130();
            // The popup reads this field after the callback, so it is replaced before
            // someConnectEndAction runs.
            nodedataREP1110Or1130 = Success;

            // コネクト後実行処理があれば実行する
            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    private void ConnectRep1130(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataREP1110Or1130>(ConnectionCode.rep1130, (NodeDataREP1110Or1130 Success) =>
        {
            // リプレイリストを取得
            // リプレイポップアップの設定は、この通信が行われた後に呼ばれる表示設定内で行う
            nodedataREP1110Or1130 = new NodeDataREP1110Or1130();
            nodedataREP1110Or1130 = Success;

            // コネクト後実行処理があれば実行する
            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    private void ConnectMbt1240(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataMBT1240>(ConnectionCode.mbt1240, (NodeDataMBT1240 Success) =>
        {
            // 14: the result is not ready. The request is retried every 2 s with the same end
            // action until another result comes back.
            if (Success.result == 14)
            {
                Debug.Log("ArcadeVer2Manager : ConnectMbt1240 : result == 14 : 一定時間後に再度この通信を行う");
                StartCoroutine(this.DelayMethod(2.0f, () =>
                {
                    ConnectMbt1240(someConnectEndAction);
                }));
                return;
            }

            // ソケット通信終了
            SocketControllerCreate();

            // Arena results are stored for the result page. Private results are not shown; the
            // room is refreshed and its page shown instead.
            if (SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype != BattleType.PRIVATE)
            {
                nodeDataMBT1240 = Success;
                SettingAcceptance(DisplayType.Result);
            }
            else
            {
                // フレンド-リザルトを取得後は、10-挑戦ルームへ移動する
                ConnectPrm1280(() =>
                {
                    SettingAcceptance(DisplayType.Room);
                });
            }

            // コネクト後実行処理があれば実行する
            if (someConnectEndAction != null)
            {
                // The end action runs right away, before the Prm1280 reply in the private case.
                someConnectEndAction();
            }
        });
    }

    private void ConnectPrm1210(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1210>(ConnectionCode.prm1210, (NodeDataPRM1210 Success) =>
        {
            // Room creation copies its reply into the shared room state directly, without
            // ConnectPrmCommon. Room polling therefore starts only when the room page is set up.
            nodeDataPRM1280.result = Success.result;
            nodeDataPRM1280.is_start = Success.is_start;
            nodeDataPRM1280.room_num = Success.room_num;
            nodeDataPRM1280.lobby = Success.lobby;

            // 15 shows the create-failure popup over the top page, and 1 opens the room. Any other
            // result changes no page.
            if (nodeDataPRM1280.result == 15)
            {
                SettingAcceptance(somePopupType: PopupType.RoomCreateFailure);
                DisplayControlTransition(DisplayType.Top);
            }
            // 成功時のみ、次行の処理を実行する
            else if (nodeDataPRM1280.result == 1)
            {
                DisplayControlTransition(DisplayType.Room);
            }

            // コネクト後実行処理があれば実行する
            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    private void ConnectPrm1220(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1220>(ConnectionCode.prm1220, (NodeDataPRM1220 Success) =>
        {
            nodeDataPRM1280.result = Success.result;
            nodeDataPRM1280.is_start = Success.is_start;
            nodeDataPRM1280.room_num = Success.room_num;
            nodeDataPRM1280.lobby = Success.lobby;

            // 16 shows the room-not-found popup over the top page, and 1 opens the joined room.
            if (nodeDataPRM1280.result == 16)
            {
                SettingAcceptance(somePopupType: PopupType.RoomMatchErrorReport);
                DisplayControlTransition(DisplayType.Top);
            }
            // ここで行っているコネクトに成功した場合のみ、次行の処理を実行する
            else if (nodeDataPRM1280.result == 1)
            {
                DisplayControlTransition(DisplayType.Room);
            }

            // コネクト後実行処理があれば実行する
            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    private void ConnectPrm1230(bool someExpel = false, Action someConnectEndAction = null)
    {
        // A second leave request is dropped silently, and its end action is not run.
        if (flagPrm1230After)
        {
            return;
        }

        flagPrm1230After = true;

        ConnectAcceptance<NodeDataPRM1230>(ConnectionCode.prm1230, (NodeDataPRM1230 Success) =>
        {
            // SEを再生
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se120");

            // Normal leave: the host sees the dissolution report, and a guest's exit confirm
            // closes. Both reload the top page. With someExpel set, these steps are left to the
            // caller's end action.
            if (!someExpel)
            {
                PRMLobby ownerData = nodeDataPRM1280.lobby.Find(data => data.guid == SingletonMonoBehaviour<UserData>.Instance.UserID);

                // ルーム主の場合は解散報告を、ルーム主以外ならば退室確認を閉じる
                if (ownerData.is_host == 1)
                {
                    ModalControl(false, PopupType.RoomDissolutionConfirm);
                    SettingAcceptance(somePopupType: PopupType.RoomDissolutionReport);
                }
                else
                {
                    ModalControl(false, PopupType.RoomExitConfirm);
                }

                // アリーナメインシーンのルームを表示するための通信を行う
                ConnectAcd1110();
            }
            // Reconnect is cleared in both paths, so re-entering the scene does not resume this
            // room.
            SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect = false;

            // コネクト後実行処理があれば実行する
            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    private void ConnectPrm1240(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1240>(ConnectionCode.prm1240, (NodeDataPRM1240 Success) =>
        {
            // 解散されていた場合
            if (Success.result == 12)
            {
                ConnectPrm1230(true, () =>
                {
                    // 解散報告を表示する画面にする
                    SettingAcceptance(somePopupType: PopupType.RoomDissolutionReport);

                    // アリーナメインシーンへ戻る
                    ConnectAcd1110();
                });

                return;
            }

            ConnectPrmCommon(Success.result, Success.is_start, Success.room_num, Success.lobby);

            // 14 only runs the end action. Otherwise the back button is disabled while the
            // player's own status is 1 and enabled for any other status.
            if (nodeDataPRM1280.result == 14)
            {
                // コネクト後実行処理があれば実行する
                if (someConnectEndAction != null)
                {
                    someConnectEndAction();
                }
                return;
            }

            // ルーム主は準備完了情報を受け取っても、戻るボタンを使用不可能にする
            btnBack.interactable =
                Success.lobby.Find(data => data.guid == SingletonMonoBehaviour<UserData>.Instance.UserID).status == 1 ? false : true;

            // コネクト後実行処理があれば実行する
            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    private void ConnectPrm1250(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1250>(ConnectionCode.prm1250, (NodeDataPRM1250 Success) =>
        {
            ConnectPrmCommon(Success.result, Success.is_start, Success.room_num, Success.lobby);

            // Closes the message popup whatever the room result was, and frees the gate.
            ModalControl(false, PopupType.MessageSelect);
            flagBtnEventRun = false;

            // コネクト後実行処理があれば実行する
            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    private void ConnectPrm1260(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1260>(ConnectionCode.prm1260, (NodeDataPRM1260 Success) =>
        {
            // The deck popup opens through the success action. ConnectPrmCommon runs that action
            // only when the room is not starting, not busy (14), not dissolved, and still lists
            // the player.
            ConnectPrmCommon(Success.result, Success.is_start, Success.room_num, Success.lobby, () =>
            {
                SettingAcceptance(somePopupType: PopupType.DeckSelect);
            });

            // コネクト後実行処理があれば実行する
            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    private void ConnectPrm1262(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1262>(ConnectionCode.prm1262, (NodeDataPRM1262 Success) =>
        {
            ConnectPrmCommon(Success.result, Success.is_start, Success.room_num, Success.lobby);

            // バトルデッキの番号を保存
            SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID = selectDeckdata.deck_id;

            ModalControl(false, PopupType.DeckSelect);
            flagBtnEventRun = false;

            // コネクト後実行処理があれば実行する
            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    private void ConnectPrm1264(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1264>(ConnectionCode.prm1264, (NodeDataPRM1264 Success) =>
        {
            ConnectPrmCommon(Success.result, Success.is_start, Success.room_num, Success.lobby);

            ModalControl(false, PopupType.DeckSelect);
            flagBtnEventRun = false;

            // コネクト後実行処理があれば実行する
            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    private void ConnectPrm1270(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1270>(ConnectionCode.prm1270, (NodeDataPRM1270 Success) =>
        {
            ConnectPrmCommon(Success.result, Success.is_start, Success.room_num, Success.lobby);

            // 14 closes the confirm and frees the gate. Other results close the confirm and open
            // the owner report, whose setup frees the gate.
            if (Success.result == 14)
            {
                ModalControl(false, PopupType.RoomExpelConfirm);
                flagBtnEventRun = false;
            }
            else
            {
                ModalControl(false, PopupType.RoomExpelConfirm);
                SettingAcceptance(somePopupType: PopupType.RoomExpelReportForOwner);
                // コネクト後実行処理があれば実行する
                if (someConnectEndAction != null)
                {
                    someConnectEndAction();
                }
            }
        });
    }

    private void ConnectPrm1280(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1280>(ConnectionCode.prm1280, (NodeDataPRM1280 Success) =>
        {
            // The shared handler decides what comes next: poll again, start battle, or leave.
            ConnectPrmCommon(Success.result, Success.is_start, Success.room_num, Success.lobby);

            // コネクト後実行処理があれば実行する
            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    private void ConnectPrmCommon(int someResult, int someIsStart, int someRoomNum, List<PRMLobby> someLobbydata,
                                  Action someSuccessAction = null, Action<Action> someExpelAction = null)
    {
        // Every room reply lands here, and the state is copied first so the checks and views below
        // read the new data. The checks then run in a fixed order, and each one ends the method:
        // battle start, 14, 11, 12, player no longer listed. Only a normal reply refreshes the
        // view and keeps polling.
        nodeDataPRM1280.result = someResult;
        nodeDataPRM1280.is_start = someIsStart;
        nodeDataPRM1280.room_num = someRoomNum;
        nodeDataPRM1280.lobby = someLobbydata;

        // バトルスタートフラグがあるならばバトル開始処理を行う
        if (nodeDataPRM1280.is_start == 1)
        {
            // Battle start: polling stops, back is locked, the view shows the opponent, the type
            // becomes PRIVATE, and once the socket connects the match flow continues in
            // SocketConnectCompleteBranchPoint.
            Prm1280CheckSetting(FlagState.Stop);

            // ルームシーンが終わったならバトルシーンへ行く前に戻るボタンを使用不可能にする
            btnBack.interactable = false;

            RoomDisplayViewUpdate();

            SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype = BattleType.PRIVATE;

            SingletonMonoBehaviour<SocketManager>.Instance.ConnectDone(() =>
            {
                SocketConnectCompleteBranchPoint();
            });

            return;
        }

        // マッチ中の場合は、ビュー更新を行わない
        if (nodeDataPRM1280.result == 14)
        {
            // 14: poll again on the next frame and skip the view update.
            Prm1280CheckSetting(FlagState.Run, true);
            return;
        }

        // ルーム情報を更新をするためにサーバーに通信を行ったときに解散されていた場合
        if (nodeDataPRM1280.result == 11)
        {
            // 11: stop polling, send the leave request, then show the dissolution report and
            // reload the top page.
            Prm1280CheckSetting(FlagState.Stop);
            ConnectPrm1230(true, () =>
            {
                // 解散報告を表示する画面にする
                SettingAcceptance(somePopupType: PopupType.RoomDissolutionReport);

                // アリーナメインシーンへ戻る
                ConnectAcd1110();
            });

            return;
        }

        // ルーム情報を更新をするためにサーバーに通信を行ったときに解散されていた場合
        if (nodeDataPRM1280.result == 12)
        {
            // 12: with someExpelAction, the caller decides when the leave runs and receives the
            // leave step as an argument. Otherwise it runs at once.
            Prm1280CheckSetting(FlagState.Stop);

            // 解散報告を表示するイベントを流す
            if (someExpelAction != null)
            {
                someExpelAction(() =>
                {
                    ConnectPrm1230(true, () =>
                    {
                        // 解散報告を表示する画面にする
                        SettingAcceptance(somePopupType: PopupType.RoomDissolutionReport);

                        // アリーナメインシーンへ戻る
                        ConnectAcd1110();
                    });
                });
            }
            else
            {
                ConnectPrm1230(true, () =>
                {
                    // 解散報告を表示する画面にする
                    SettingAcceptance(somePopupType: PopupType.RoomDissolutionReport);

                    // アリーナメインシーンへ戻る
                    ConnectAcd1110();
                });
            }

            return;
        }

        // ルーム主（もしくはホスト）から追い出された判定を行う
        if (!CheckRoom(true))
        {
            // The player is no longer listed in the lobby, which is taken as being expelled by the
            // host. The same leave steps run, with the guest report.
            Prm1280CheckSetting(FlagState.Stop);

            // 追い出し報告を表示するイベントを流す
            if (someExpelAction != null)
            {
                someExpelAction(() =>
                {
                    ConnectPrm1230(true, () =>
                    {
                        // 追い出し報告を表示する画面にする
                        SettingAcceptance(somePopupType: PopupType.RoomExpelReportForGuest);

                        // アリーナメインシーンへ戻る
                        ConnectAcd1110();
                    });
                });
            }
            else
            {
                ConnectPrm1230(true, () =>
                {
                    // 追い出し報告を表示する画面にする
                    SettingAcceptance(somePopupType: PopupType.RoomExpelReportForGuest);

                    // アリーナメインシーンへ戻る
                    ConnectAcd1110();
                });
            }

            return;
        }

        // ビュー更新を行う
        RoomDisplayViewUpdate();

        // コネクト成功時に対して実行しておきたい処理がある場合はここに記載する
        if (someSuccessAction != null)
        {
            someSuccessAction();
        }

        // Normal reply: the next poll comes after a full 4 s.
        Prm1280CheckSetting(FlagState.Run);
    }

    // ===============================================================================
    // ===============================================================================
    // ===============================================================================
    // ===============================================================================
    // ===============================================================================

    private void RoomDisplayViewUpdate()
    {
        ArcadeVer2Room arcadeVer2Room = displayObjectList[(int)DisplayType.Room].GetComponent<ArcadeVer2Room>();

        // Rebuilds the room view from the shared room state and the chat lines.
        arcadeVer2Room.ViewSetting(nodeDataPRM1280, messageList);

        // バトル開始時は相手のデータを既に受け取っているため、キャラ画像を更新
        if (nodeDataPRM1280.is_start == 1)
        {
            // At battle start, the opponent icon comes from the first other lobby member, if there
            // is one.
            if (nodeDataPRM1280.lobby.Find(data => data.guid != SingletonMonoBehaviour<UserData>.Instance.UserID) != null)
            {
                int oppoentCharaId = nodeDataPRM1280.lobby.Find(data => data.guid != SingletonMonoBehaviour<UserData>.Instance.UserID).job_id;
                SetCharaSprite(ref arcadeVer2Room.imgOpponentCharaIcon, 5, oppoentCharaId);
            }
        }
    }

    private void RoomIdInputDisplayViewUpdate()
    {
        ArcadeVer2RoomIDInput arcadeVer2RoomIDInput = displayObjectList[(int)DisplayType.RoomIDInput].GetComponent<ArcadeVer2RoomIDInput>();

        // Clears the text first, then shows the current digits.
        arcadeVer2RoomIDInput.ResetText();
        arcadeVer2RoomIDInput.ViewSetting(inputRoomId);
    }

    private void DeckSelectPopupViewUpdate(bool someType, bool someInit)
    {
        // Needs the deck popup to be open, because GetModalObject returns null otherwise.
        ArcadeVer2DeckSelectPopup modal = GetModalObject(PopupType.DeckSelect).GetComponent<ArcadeVer2DeckSelectPopup>();

        // After the first setup, a request for the tab already shown does nothing.
        if (!someInit)
        {
            if (modal.viewDeckType == someType)
            {
                return;
            }

            modal.viewDeckType = someType;
        }

        // 表示更新
        modal.ViewSetting("使用デッキ選択",
            someInit, (UserDeckData selectDeckData) =>
            {
                // Picking a deck in the list sends Prm1262 directly, outside
                // ButtonEventAcceptance, so the gate is not set for this path.
                selectDeckdata = selectDeckData;
                ConnectPrm1262();
            });

        // キャラ画像を再セットする
        foreach (GameObject item in modal.scrollItemList)
        {
            // Icons are set after ViewSetting has built the rows.
            var scriptItem = item.GetComponent<ArcadeVer2DeckSelectPopupScrollItem>();
            SetCharaSprite(ref scriptItem.imgDeckSelect, 5, scriptItem.userDeckData.job_id);
        }
    }

    private void ReplaySelectPopupViewUpdate(bool someType, bool someInit)
    {
        ArcadeVer2ReplaySelectPopup modal = GetModalObject(PopupType.ReplaySelect).GetComponent<ArcadeVer2ReplaySelectPopup>();

        // Same tab again: only free the gate.
        if (!someInit && modal.viewType == someType)
        {
            flagBtnEventRun = false;
            return;
        }

        modal.viewType = someType;

        // Row counter shared with the callbacks. Rows are matched to replay_list by position, so
        // scrollItemList must follow replay_list order.
        int listNumber = 0;

        if (someType == true)
        {
            // true loads the top player list (Rep1130) and false the player's own list (Rep1110).
            // replayType changes only after the list arrives.
            ConnectRep1130(() =>
                {
                    // サーバー通信の後に表示更新
                    modal.ViewSetting(modal.viewType ? "リプレイ" : "リプレイ",
                        nodedataREP1110Or1130, (int selectReplayNumber) =>
                        {
                            ButtonEventAcceptance(ButtonType.ReplaySelect_Select, selectReplayNumber);
                        },
                    (string userCode) =>
                        {
                            ButtonEventAcceptance(ButtonType.ReplaySelect_Profile, userCode);
                        }
                    );

                    // No data: the gate is freed and replayType stays as it was.
                    if (nodedataREP1110Or1130.result == (int)NodeDefine.Result.NoData)
                    {
                        flagBtnEventRun = false;
                        return;
                    }

                    foreach (GameObject item in modal.scrollItemList)
                    {
                        var scriptItem = item.GetComponent<ArcadeVer2ReplaySelectPopupScrollItem>();

                        var replayData = nodedataREP1110Or1130.replay_list[listNumber];
                        // Player 1 is the first player of the home group, and player 2 the first
                        // player of the other group.
                        var group1 = replayData.group_list.Find(data => data.group == replayData.home_group);
                        var group2 = replayData.group_list.Find(data => data.group != replayData.home_group);

                        SetCharaSprite(ref scriptItem.imgPlayer1Icon, 5, group1.player_list[0].job_id);
                        SetCharaSprite(ref scriptItem.imgPlayer2Icon, 5, group2.player_list[0].job_id);

                        listNumber++;
                    }

                    flagBtnEventRun = false;
                    replayType = ReplayType.Others;
                });
        }
        else
        {
            ConnectRep1110(() =>
                {
                    // サーバー通信の後に表示更新
                    modal.ViewSetting(modal.viewType ? "リプレイ" : "リプレイ",
                        nodedataREP1110Or1130, (int selectReplayNumber) =>
                        {
                            ButtonEventAcceptance(ButtonType.ReplaySelect_Select, selectReplayNumber);
                        },
                    (string userCode) =>
                        {
                            ButtonEventAcceptance(ButtonType.ReplaySelect_Profile, userCode);
                        }
                    );

                    foreach (GameObject item in modal.scrollItemList)
                    {
                        var scriptItem = item.GetComponent<ArcadeVer2ReplaySelectPopupScrollItem>();

                        var replayData = nodedataREP1110Or1130.replay_list[listNumber];
                        var group1 = replayData.group_list.Find(data => data.group == replayData.home_group);
                        var group2 = replayData.group_list.Find(data => data.group != replayData.home_group);

                        SetCharaSprite(ref scriptItem.imgPlayer1Icon, 5, group1.player_list[0].job_id);
                        SetCharaSprite(ref scriptItem.imgPlayer2Icon, 5, group2.player_list[0].job_id);

                        listNumber++;
                    }

                    flagBtnEventRun = false;
                    // Remembered so a replay started from here returns to this list.
                    replayType = ReplayType.Myself;
                });
        }
    }

    private int GetInputRoomNumber()
    {
        int roomId = 0;
        int amendment = 1;

        // Works on a copy so inputRoomId keeps typing order. Example: 1,2,3,4,5,6 reversed is
        // 6,5,4,3,2,1, which gives 6 + 50 + 400 + 3000 + 20000 + 100000 = 123456. Leading zeros
        // drop out: 0,0,1,2,3,4 gives 1234.
        var inputNumber = new List<int>(inputRoomId);
        inputNumber.Reverse();

        foreach (int number in inputNumber)
        {
            roomId += number * amendment;
            amendment *= 10;
        }

        return roomId;
    }

    private int GetPopupListNumber(PopupType somePopupType)
    {
        // Types not listed log a warning and fall back to 0, the one-button prefab.
        int convertNumber = 0;

        switch (somePopupType)
        {
            case PopupType.RoomMatchErrorReport:
                convertNumber = 0;
                break;

            case PopupType.RoomExitConfirm:
                convertNumber = 1;
                break;

            case PopupType.RoomDissolutionConfirm:
                convertNumber = 1;
                break;

            case PopupType.RoomDissolutionReport:
                convertNumber = 0;
                break;

            case PopupType.RoomExpelConfirm:
                convertNumber = 1;
                break;

            case PopupType.RoomExpelReportForOwner:
                convertNumber = 0;
                break;

            case PopupType.RoomExpelReportForGuest:
                convertNumber = 0;
                break;

            case PopupType.MessageSelect:
                convertNumber = 2;
                break;

            case PopupType.DeckSelect:
                convertNumber = 3;
                break;

            case PopupType.RoomCreateFailure:
                convertNumber = 0;
                break;

            case PopupType.ReplaySelect:
                convertNumber = 4;
                break;

            default:
                Debug.LogWarning("ArcadeVer2Manager ： PopupTypeConvertListNumber ： " + somePopupType +
                    " ： Switch Case Not Found!!");
                break;
        }

        return convertNumber;
    }

    private int GetPopupListNumber(ButtonType someButtonType)
    {
        // Same mapping, keyed by the button that closes each popup.
        int convertNumber = 0;

        switch (someButtonType)
        {
            case ButtonType.RoomMatchErrorReport_OK:
                convertNumber = 0;
                break;

            case ButtonType.RoomExitConfirm_Cancel:
                convertNumber = 1;
                break;

            case ButtonType.RoomDissolutionConfirm_Cancel:
                convertNumber = 1;
                break;

            case ButtonType.RoomDissolutionReport_OK:
                convertNumber = 0;
                break;

            case ButtonType.RoomExpelConfirm_Cancel:
                convertNumber = 1;
                break;

            case ButtonType.RoomExpelReportForOwner_OK:
                convertNumber = 0;
                break;

            case ButtonType.RoomExpelReportForGuest_OK:
                convertNumber = 0;
                break;

            case ButtonType.MessageSelect_Close:
                convertNumber = 2;
                break;

            case ButtonType.DeckSelect_Close:
                convertNumber = 3;
                break;

            case ButtonType.RoomCreateFailure_OK:
                convertNumber = 0;
                break;

            case ButtonType.ReplaySelect_Close:
                convertNumber = 4;
                break;

            default:
                Debug.LogWarning("ArcadeVer2Manager ： PopupTypeConvertListNumber ： " + someButtonType +
                    " ： Switch Case Not Found!!");
                break;
        }

        return convertNumber;
    }

    private void SetCharaSprite(ref Image someImage, int someSpriteType, int someJobId)
    {
        // Job ids share an icon by their tens digit: 11–13 use the 11 icon, 21–23 the 21 icon, and
        // so on. Example: 22 uses the 21 icon. Other ids log and leave the image unchanged.
        switch (someJobId)
        {
            case 11:
            case 12:
            case 13:
                someImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance
                    .GetDataFromAssetBundle<Sprite>("job", "job_im_faceico11");
                break;

            case 21:
            case 22:
            case 23:
                someImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance
                    .GetDataFromAssetBundle<Sprite>("job", "job_im_faceico21");
                break;

            case 31:
            case 32:
            case 33:
                someImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance
                    .GetDataFromAssetBundle<Sprite>("job", "job_im_faceico31");
                break;

            case 41:
            case 42:
            case 43:
                someImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance
                    .GetDataFromAssetBundle<Sprite>("job", "job_im_faceico41");
                break;

            default:
                Debug.Log("ArcadeVer2Manager ： SetCharaSprite ： " + someJobId + " ： Switch Case Not Found!!");
                break;
        }
    }

    private void SetItemSprite(ref Image someImage, string someItemType, int someItemID, int someStatus)
    {
        switch (someItemType)
        {
            case "ITEM":
                someImage.sprite = spriteItem[0];
                break;
            case "GOLD":
                someImage.sprite = spriteItem[1];
                break;
            case "CRAFT_POINT":
                someImage.sprite = spriteItem[2];
                break;
            case "C_TICKET":
                someImage.sprite = spriteItem[3];
                break;
            case "CRYSTAL":
                someImage.sprite = spriteItem[4];
                break;
            case "CRYSTAL_SHARD":
                someImage.sprite = spriteItem[5];
                break;
            case "CARD":
                // cardXXXXX
                someImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("card", "card" + string.Format("{0:D5}", someItemID));
                break;
            default:
                // Unknown types log and leave the image unchanged.
                Debug.Log("ArcadeVer2Manager ： SetItemSprite ： " + someItemType + " ： Switch Case Not Found!!");
                break;
        }
    }

    private void DisplayControlBase(DisplayType someDisplayType = DisplayType.None, Action someBeforeAction = null, Action someAfterAction = null)
    {
        if (someBeforeAction != null)
        {
            someBeforeAction();
        }

        // With a page type, that page object is switched on. With None, the current page, if any,
        // is switched off. Before and after actions wrap the toggle.
        bool flag = someDisplayType == DisplayType.None ? false : true;
        if (flag || nowDisplayType != DisplayType.None)
        {
            displayObjectList[(int)(!flag ? nowDisplayType : someDisplayType)].SetActive(!flag ? false : true);
        }

        if (someAfterAction != null)
        {
            someAfterAction();
        }
    }

    private void DisplayControlTransition(DisplayType someDisplayType)
    {
        // Hide the current page, then set up the next one. The setup's DisplaySettingAfter shows
        // it.
        Action action = () =>
        {
            SettingAcceptance(someDisplayType);
        };

        DisplayControlBase(DisplayType.None, null, action);
    }

    private void ModalControl(bool someOpenOrClose, PopupType somePopupType)
    {
        int listNumber = GetPopupListNumber(somePopupType);
        if (someOpenOrClose)
        {
            try
            {
                // Add throws on a duplicate key, which is caught and logged, so only one tracked
                // instance per type is kept.
                createModalList.Add(somePopupType, ModalWindow.ModalObject(popupObjectList[listNumber]));
            }
            catch (System.Exception)
            {
                Debug.LogWarning("ArenaSceneManager : ModalControl : " + somePopupType + " : Open : There Is Data Of Same Key!!".Yellow());
            }
        }
        else
        {
            if (createModalList.ContainsKey(somePopupType))
            {
                // Close, then forget, so the same type can be opened again later.
                ModalWindow.SetClose(createModalList[somePopupType]);
                createModalList.Remove(somePopupType);
            }
            else
            {
                Debug.LogWarning("ArenaSceneManager : ModalControl : " + somePopupType + " : Close : There Is Data Not Found!!".Yellow());
            }
        }
    }

    /// <summary>
    /// 引数に指定したモーダルGameObjectを取得する
    /// </summary>
    /// <param name="somePopupType">モーダル種別</param>
    /// <returns></returns>
    private GameObject GetModalObject(PopupType somePopupType)
    {
        // Returns null for a type that is not open. Callers such as DeckSelectPopupViewUpdate need
        // the popup open first.
        if (createModalList.ContainsKey(somePopupType))
        {
            return createModalList[somePopupType];
        }
        else
        {
            Debug.LogWarning("ArenaSceneManager : GetModalObject : " + somePopupType + " : There Is Data Not Found!!".Yellow());
            return null;
        }
    }

    /// <summary>
    /// 引数に指定したモーダルGameObjectの特定のScriptを取得する
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="somePopupType">モーダル種別</param>
    /// <returns></returns>
    private T GetModalScript<T>(PopupType somePopupType)
    {
        if (createModalList.ContainsKey(somePopupType))
        {
            // Returns default when the popup is not open or lacks the component.
            if (createModalList[somePopupType].GetComponent<T>() != null)
            {
                return createModalList[somePopupType].GetComponent<T>();
            }
            else
            {
                Debug.LogWarning("ArenaSceneManager : GetModalScript : " + somePopupType + " : There Is Type Not Attach!!".Yellow());
                return default(T);
            }
        }
        else
        {
            Debug.LogWarning("ArenaSceneManager : GetModalScript : " + somePopupType + " : There Is Data Not Found!!".Yellow());
            return default(T);
        }
    }

    private void GotoTitleScene()
    {
        if (createModalList.Count != 0)
        {
            // Keys are copied to a list because ModalControl removes entries during the loop.
            foreach (var item in new List<PopupType>(createModalList.Keys))
            {
                ModalControl(false, item);
            }
        }

        // Reconnect is cleared before the scene change, so the arena is not resumed on return.
        SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect = false;
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE, true);
    }

    private void GotoMainScene()
    {
        if (createModalList.Count != 0)
        {
            foreach (var item in new List<PopupType>(createModalList.Keys))
            {
                ModalControl(false, item);
            }
        }

        // Same cleanup as GotoTitleScene, but the target is the main page.
        SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect = false;
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE, true);
    }

    private void GotoBattleScene()
    {
        if (createModalList.Count != 0)
        {
            foreach (var item in new List<PopupType>(createModalList.Keys))
            {
                ModalControl(false, item);
            }
        }

        // The battle scene reads the battle and replay settings already stored on UserData.
        SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect = false;
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.BATTLE, true);
    }

    /// <summary>
    /// 指定したホストor解散されている対象がこのルームに参加しているかどうかを判定する
    /// </summary>
    bool CheckRoom(bool someCheckTarget)
    {
        // 自分のデータがあるかどうかを判別する
        if (someCheckTarget)
        {
            // true checks for the player's own entry, false for any other member. Any exception
            // during the lookup, such as a null lobby list, gives false.
            try
            {
                return nodeDataPRM1280.lobby.Find(data => data.guid == SingletonMonoBehaviour<UserData>.Instance.UserID) == null ? false : true;
            }
            catch (System.Exception e)
            {
                Debug.Log("ArenaSceneManager : CheckGuest : Myself : result False : error code = " + e.Message);
                return false;
            }
        }
        // 相手のデータがあるかどうかを判別する
        else
        {
            try
            {
                return nodeDataPRM1280.lobby.Find(data => data.guid != SingletonMonoBehaviour<UserData>.Instance.UserID) == null ? false : true;
            }
            catch (System.Exception e)
            {
                Debug.Log("ArenaSceneManager : CheckGuest : Opponent : result False : error code = " + e.Message);
                return false;
            }
        }
    }

    /// <summary>
    /// 受け取れる報酬があるかどうかを判定する
    /// </summary>
    private bool CheckReward()
    {
        // True when any of the six result reward lists holds an item.
        if (nodeDataMBT1240.reward.j_reward.Count == 0 &&
            nodeDataMBT1240.reward.w_reward.Count == 0 &&
            nodeDataMBT1240.reward.s_reward.Count == 0 &&
            nodeDataMBT1240.reward.p_reward.Count == 0 &&
            nodeDataMBT1240.reward.g_reward.Count == 0 &&
            nodeDataMBT1240.reward.dw_reward.Count == 0
            )
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    private void DestroyChildObject(GameObject someParent)
    {
        // Destroy is deferred to the end of the frame, so the children are still present right
        // after this call.
        foreach (Transform child in someParent.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// 待機処理、Unityスレッド
    /// </summary>    
    private IEnumerator DelayMethod(float someWaitTime, Action someAction)
    {
        // Waits the given seconds in a coroutine, then runs the action.
        yield return new WaitForSeconds(someWaitTime);
        someAction();
    }

    /// <summary>
    /// 待機処理、Unityスレッド
    /// </summary>    
    private IEnumerator DelayMethod(Action someAction)
    {
        // Runs the action at the end of the current frame.
        yield return new WaitForEndOfFrame();
        someAction();
    }

    /// <summary>
    /// フラグの変更を、段階的な変更をチェックしながら変更する
    /// </summary>    
    private void FlagAdvanceSetting(ref FlagState someTargetFlag, FlagState someSetFlagState, Action someSuccessAction = null, Action someSameAction = null, Action someFailureAction = null)
    {
        // Moves a flag only forward in FlagState order. Example: from Start, asking for Run sets
        // it and runs the success action. Asking for Start runs the same action, and asking for
        // Stop leaves the flag and runs the failure action.
        if (someTargetFlag < someSetFlagState)
        {
            someTargetFlag = someSetFlagState;

            if (someSuccessAction != null)
            {
                someSuccessAction();
            }
        }
        else if (someTargetFlag == someSetFlagState)
        {
            if (someSameAction != null)
            {
                someSameAction();
            }
        }
        else
        {
            if (someFailureAction != null)
            {
                someFailureAction();
            }
        }
    }

    /// <summary>
    /// フラグの変更を、無条件で変更する
    /// </summary>
    private void FlagDirectSetting(ref FlagState someTargetFlag, FlagState someSetFlagState)
    {
        // Sets the flag unconditionally, whatever its current value.
        someTargetFlag = someSetFlagState;
    }
}
