/*
 * Builds modal dialogs from prefabs and places them under the modal canvas exposed by
 * SceneController. The public static methods reach the scene's ModalWindow through the instance
 * stored in Start, then call addModal for the OK, OK/Cancel and Yes/No dialogs or addOriginalModal
 * for a caller-supplied prefab. Each of those adds a nested ModalController to the new object,
 * which finds its parts by child-name prefix, sets the button labels, wires the buttons to its
 * close animation and plays the open animation. Closing fades the dialog out, runs the caller's
 * action and destroys the object. Indicator separately shows the device activity indicator and
 * blocks UI input by disabling the EventSystem.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// モーダルウインドウ
/// </summary>
public class ModalWindow : MonoBehaviour {
    /// <summary>
    /// モーダルウインドウの種類
    /// </summary>
    enum MODAL_TYPE {
        /// <summary>
        /// OK uses the one-button prefab; OK_CANCEL and YES_NO use the two-button prefab; ORIGINAL
        /// takes the caller's prefab and finds its parts by the names the caller passes.
        /// </summary>
        OK,
        OK_CANCEL,
        YES_NO,
        ORIGINAL,

    }
    /// <summary>
    /// モーダルの「OK」ボタンを表す定数文字列
    /// </summary>
    public const string MODAL_STRING_OK = "OK";
    /// <summary>
    /// モーダルの「はい」ボタンを表す定数文字列
    /// </summary>
    public const string MODAL_STRING_YES = "はい";
    /// <summary>
    /// モーダルの「いいえ」ボタンを表す定数文字列
    /// </summary>
    public const string MODAL_STRING_NO = "いいえ";
    /// <summary>
    /// モーダルの「 キャンセル」ボタンを表す定数文字列
    /// </summary>
    public const string MODAL_STRING_CANCEL = "キャンセル";

    /// <summary>
    /// モーダルを開いた時のサウンドのID
    /// </summary>
    private const string SE_MODAL_OPEN = "se123";
    /// <summary>
    /// モーダルを閉じた時のサウンドのID
    /// </summary>
    private const string SE_MODAL_CLOSE = "se124";

    /// <summary>
    /// ボタン１つのモーダルのprefab
    /// </summary>
    [HeaderAttribute("モーダルウインドウ"), SerializeField, Tooltip("モーダル OK prefab")]
    private GameObject modal1ButtonPrefab;

    /// <summary>
    /// ボタン２つのモーダルのprefab
    /// </summary>
    [SerializeField, Tooltip("モーダル OKCancel YesNo prefab")]
    private GameObject modal2ButtonPrefab;

    /// <summary>
    /// 静的メソッドから使うインスタンス
    /// </summary>
    private static ModalWindow _instance;

    /// <summary>
    /// インジケーター表示中に止めるEventSystem
    /// </summary>
    private EventSystem es;

    /// <summary>
    /// Every static entry point goes through _instance, so a ModalWindow must be in the scene and
    /// its Start must have run before any dialog or indicator is requested.
    /// </summary>
    void Start()
    {
        _instance = this;
        // Android-only setting for the native spinner that Indicator starts and stops; the same
        // style is set again the first time Indicator runs.
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
    }

    void Update()
    {

    }

    /// <summary>
    /// ModalController スクリプト本体
    /// </summary>
    class ModalController : MonoBehaviour
    {
        /// <summary>
        /// ModalObjectのType
        /// ModalOK/ModalOkCancel/Modalyeso/MOdalObject
        /// </summary>
        private MODAL_TYPE type;
        /// <summary>
        /// TypeプロパティのAccessor
        /// </summary>
        public ModalWindow.MODAL_TYPE Type
        {
            // Set only in Initialize; for standard dialogs it matches the prefab chosen in
            // addModal.
            get { return this.type; }
        }

        /// <summary>
        /// ModalObjectは２つボタン使えるかの判断する
        /// </summary>
        private bool is2Button;
        /// <summary>
        /// Is2ButtonのAccessor
        /// </summary>
        public bool Is2Button
        {
            // True only for OK_CANCEL and YES_NO; addModal wires the left button only when this is
            // true, so OK and ORIGINAL dialogs never get a left handler from this class.
            get { return this.is2Button; }
        }

        /// <summary>
        /// ModalObjectのTitleTextコンポーネント
        /// </summary>
        private Text titleText;
        /// <summary>
        /// TitleTextプロパティのAccessor
        /// </summary>
        public Text TitleText
        {
            // Filled only for standard dialogs whose hierarchy has an object named with the
            // "Title" prefix; null for ORIGINAL.
            get { return titleText; }
        }


        /// <summary>
        /// ModalObjectのMessageTetxコンポーネント
        /// </summary>
        private Text messageText;
        /// <summary>
        /// MessageTextプロパティのAccessor
        /// </summary>
        public Text MessageText
        {
            get { return messageText; }
        }


        /// <summary>
        /// ModalObjectの右側Buttonコンポーネント
        /// </summary>
        private Button rightButton;
        /// <summary>
        /// RightButtonプロパティのAccessor
        /// </summary>
        public Button RightButton
        {
            // For ORIGINAL dialogs this holds the close button found by closeButtonName, which
            // stays null when no name is passed.
            get { return rightButton; }
        }


        /// <summary>
        /// ModalObjectの右側ButtonTextコンポーネント
        /// </summary>
        private Text rightButtonText;
        /// <summary>
        /// RightButtonTextプロパティのAccessor
        /// </summary>
        public Text RightButtonText
        {
            get { return rightButtonText; }
        }


        /// <summary>
        /// ModalObjectの左側Buttonコンポーネント
        /// </summary>
        private Button leftButton;
        /// <summary>
        /// LeftButtonプロパティのAccessor
        /// </summary>
        public Button LeftButton
        {
            // Never assigned for ORIGINAL dialogs, since only the standard branch looks for a
            // "Left" object.
            get { return leftButton; }
        }


        /// <summary>
        /// ModalObjectの左側ButtonTextコンポーネント
        /// </summary>
        private Text leftButtonText;
        /// <summary>
        /// LeftButtonTextプロパティのAccessor
        /// </summary>
        public Text LeftButtonText
        {
            get { return leftButtonText; }
        }


        /// <summary>
        /// ModalWindowを表示するのにかかる時間
        /// </summary>
        private float fadeTime = 0.2f;

        /// <summary>
        /// ModalObjectのアニメーションになるもの
        /// </summary>
        private RectTransform baseTransform;
        /// <summary>
        /// ModalObjectのCanvasGroupコンポーネント
        /// </summary>
        private CanvasGroup baseGroup;
        /// <summary>
        /// ModalObjectのBGコンポーネント
        /// </summary>
        private Image bgImaeg;
        /// <summary>
        /// 閉じるアニメーション中かどうか
        /// </summary>
        private bool isClosing;

        /// <summary>
        /// ModalObject複数のオブジェクトの名前を確認してコンポーネントを登録する
        /// </summary>
        /// <param name="type">ModalObjectの種類</param>
        /// <param name="bgImageName">ModalObjectのBG 画像</param>
        /// <param name="windowImageName">ModalObjectのWindow画像</param>
        /// <param name="closeButtonName">ModalObjectのClose用Buttonオブジェクト名</param>
        public void Initialize(MODAL_TYPE type,
                               string bgImageName = null, string windowImageName = null, string closeButtonName = null) {
            // Typeを格納
            this.type = type;

            // GetComponentsInChildrenを使って下にある（回帰的な）コンポーネントをすべて取得します
            RectTransform[] scripts = GetComponentsInChildren<RectTransform>();


            // GetComponentsInChildren includes the root itself, so the root can match too. Because
            // each assignment overwrites the previous one, the last matching object in hierarchy
            // order wins. The else-if chain tests the window name first, so an object whose name
            // matches both names counts only as the window. With the defaults "Modal BG" and
            // "Modal Main", an object named "Modal Main Frame" becomes the window.
            if (type == MODAL_TYPE.ORIGINAL ) {
                // 下にGameObjectをすべてイテレーションする
                foreach (var go in scripts) {
                    // 名前がWindow画像なら
                    if (go.name.StartsWith(windowImageName)) {
                        // The window object is what the open and close tweens scale and fade.
                        baseTransform = go;
                        this.baseGroup =
                                baseTransform.gameObject.GetComponent<CanvasGroup>();
                        // The fade tweens drive CanvasGroup.alpha, so a group is added when the
                        // prefab has none.
                        if (this.baseGroup == null) {
                            this.baseGroup =
                                    baseTransform.gameObject.AddComponent<CanvasGroup>();
                        }
                        // 名前がBG画像なら
                    } else if (go.name.StartsWith(bgImageName)) {
                        // The backdrop's Image colour is faded. If the matched object has no
                        // Image, bgImaeg stays null.
                        RectTransform bg = go;
                        this.bgImaeg = bg.gameObject.GetComponent<Image>();
                        // 名前がCloseButtonならコンポーネント（Buttonの取得）
                    } else if (closeButtonName != null && go.name.StartsWith(closeButtonName)) {
                        RectTransform right = go;
                        // The label is taken only from the first child, and only when a child
                        // exists, so a close button without a text child keeps rightButtonText
                        // null.
                        rightButton = right.gameObject.GetComponent<Button>();
                        // 子供まであれば
                        if ( right.childCount > 0) {
                            Transform rightText = right.GetChild(0);
                            rightButtonText = rightText.gameObject.GetComponent<Text>();
                        }
                    }
                }
            }
            else {
                // BGはRootにあるコンポーネントを取得する
                bgImaeg = GetComponent<Image>();
                // 下にGameObjectをすべてイテレーションする
                foreach (var go in scripts) {
                    // Baseという名前（CanvasGroup）
                    if (go.name.StartsWith("Base")) {
                        // Standard prefabs are matched by the fixed prefixes "Base", "Title",
                        // "Message", "Right" and "Left", while the backdrop is the Image on the
                        // root.
                        this.baseTransform = go;
                        this.baseGroup =
                                baseTransform.gameObject.GetComponent<CanvasGroup>();
                        if (this.baseGroup == null) {
                            this.baseGroup =
                                    baseTransform.gameObject.AddComponent<CanvasGroup>();
                        }
                    // Titleという名前（Titleテキスト）
                    } else if (go.name.StartsWith("Title")) {
                        titleText = go.gameObject.GetComponent<Text>();
                        // Messageという名前（Messageテキスト）
                    } else if (go.name.StartsWith("Message")) {
                        messageText = go.gameObject.GetComponent<Text>();
                        // 名前がRightならボタンコンポーネント（Buttonの取得）
                    } else if (go.name.StartsWith("Right")) {
                        // The label is read from the Right object's first child, so the prefab
                        // must keep the text as that object's first child.
                        rightButton = go.gameObject.GetComponent<Button>();
                        // 子供まであればテキストを入れる
                        var title = go.GetChild(0);   // 子供まであればテキストを入れる
                        if (title) {
                            rightButtonText = title.gameObject.GetComponent<Text>();
                        }
                        // 名前がLeftならボタンコンポーネント（Buttonの取得）
                    } else if (go.name.StartsWith("Left")) {
                        // Same layout rule as Right: the left label must be the first child of the
                        // Left object.
                        leftButton = go.gameObject.GetComponent<Button>();
                        // 子供まであればテキストを入れる
                        var title = go.GetChild(0);   // 子供まであればテキストを入れる
                        if (title) {
                            leftButtonText = title.gameObject.GetComponent<Text>();
                        }
                    }
                }
            }
            // ボタンの数とボタンのテキストを設定
            switch (type) {
                    // OKCANCELの場合
                case MODAL_TYPE.OK_CANCEL:
                    // ボタンは２つあるボタン
                    this.is2Button = true;
                    // Rightのテキストには"OK"（定数の値）を入れる
                    rightButtonText.text = MODAL_STRING_OK;
                    // Leftのテキストには"CANCEL"を入れる
                    leftButtonText.text = MODAL_STRING_CANCEL;
                    // In the two-button layouts the right button carries the affirmative label and
                    // the left button the dismissive one.
                    break;
                // Yes/No uses the same two-button prefab and wiring as OK/Cancel; only the labels
                // differ.
                case MODAL_TYPE.YES_NO:
                    this.is2Button = true;
                    rightButtonText.text = MODAL_STRING_YES;
                    leftButtonText.text = MODAL_STRING_NO;
                    break;
                // ORIGINAL leaves all button labels as they are in the caller's prefab.
                case MODAL_TYPE.ORIGINAL:
                    is2Button = false;
                    break;
                    // OKの場合
                case MODAL_TYPE.OK:
                // Any type not listed above is treated like OK and writes to rightButtonText, so
                // the one-button prefab needs a "Right" object with a text child.
                default:
                    // ボタンは１つしかないボタン
                    is2Button = false;
                    // Rightのテキストには"OK"を入れる
                    rightButtonText.text = MODAL_STRING_OK;
                    break;
            }
        }


        /// <summary>
        /// ModalObjectのInAnimation
        /// </summary>
        public void SetInAnimation() {
            // モーダルウィンドウが生成されたら音声とBGの初期化
            SoundManager.Instance.PlaySE(SE_MODAL_OPEN,0,false);
            // The backdrop's authored colour is kept as the fade target. For a backdrop of
            // (0,0,0,0.6), alpha is set to 0 here and tweened back to 0.6, not to 1.
            Color nowColor = bgImaeg.color;
            bgImaeg.color = new Color(nowColor.r, nowColor.g, nowColor.b, 0);
            baseGroup.alpha = 0;
            // The window starts at half size and transparent, then grows to scale 1 with a QuadOut
            // ease while fading in.
            baseTransform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

            // アニメーション
            var bgTween = new GoTween(bgImaeg, fadeTime, new GoTweenConfig().colorProp("color", nowColor));
            var baseTween = new GoTween(baseGroup, fadeTime, new GoTweenConfig().floatProp("alpha", 1f));
            var scaleTween = new GoTween(baseTransform,
                                         fadeTime,
                                         new GoTweenConfig().scale(1f).setEaseType(GoEaseType.QuadOut));

            // アニメーションセット　それぞれの初期化
            var flow = new GoTweenFlow();
            // All three tweens are inserted at time 0, so they run in parallel and the whole open
            // animation lasts fadeTime (0.2 s).
            flow.insert(0, bgTween);
            flow.insert(0, baseTween);
            flow.insert(0, scaleTween);
            // Removes the flow from the tween system once it finishes, so finished flows do not
            // pile up.
            flow.autoRemoveOnComplete = true;
            flow.play();
        }


        /// <summary>
        /// ModalObjectのOutAnimation
        /// </summary>
        /// <param name="completeAction">Actionタイプのコンプリートアクション</param>
        public void SetOutAnimation(Action completeAction = null) {
            // A second close request during the fade-out returns here, so the caller's action runs
            // at most once and the object is destroyed once, even when a button is tapped
            // repeatedly.
            if (isClosing) return;
            isClosing = true;
            // SEの登録
            SoundManager.Instance.PlaySE(SE_MODAL_CLOSE,0,false);
            // 現在のColor情報を取得
            Color nowColor = bgImaeg.color;      

            // 現在の値から数値は1なら0へアニメーション
            var bgTween = new GoTween(bgImaeg, fadeTime, new GoTweenConfig().colorProp("color", new Color(nowColor.r, nowColor.g, nowColor.b, 0)));
            // 現在の値から数値は1なら0へアニメーション
            var baseTween = new GoTween(baseGroup, fadeTime, new GoTweenConfig().floatProp("alpha", 0f));
            // 現在の大きさから0.5倍へアニメーション
            var scaleTween = new GoTween(baseTransform,
                                         fadeTime,
                                         new GoTweenConfig().scale(0.5f).setEaseType(GoEaseType.QuadOut));

            // アニメーションセット　それぞれの初期化
            var flow = new GoTweenFlow();
            // Mirrors the open animation: the backdrop fades to alpha 0, the window fades out and
            // shrinks back to half size, all starting together.
            flow.insert(0, bgTween);
            flow.insert(0, baseTween);
            flow.insert(0, scaleTween);
            flow.autoRemoveOnComplete = true;
            // Runs after all three tweens finish. The caller's action runs before Destroy, and
            // Destroy takes effect at the end of the frame, so the action can still reach the
            // dialog's objects.
            flow.setOnCompleteHandler( (_tween) => {
                if (completeAction != null) completeAction();
                Destroy(gameObject);
            });
            flow.play();
        }
    }

    /// <summary>
    /// prefabからモーダルを追加
    /// </summary>
    /// <param name="prefab">生成するprefab</param>
    /// <param name="bgImageName">BG画像の名前</param>
    /// <param name="windowImageName">Window画像の名前</param>
    /// <param name="closeButtonName">CloseButtonの名前</param>
    /// <param name="closeAction">閉じた時のAction</param>
    private GameObject addOriginalModal(GameObject prefab, string bgImageName,string windowImageName,string closeButtonName,Action closeAction)
    {
        // ModalWindowコントローラで使うRootオブジェクトの作成
        if ( rootTransform == null) {
            // The container is looked up once and cached in rootTransform for later calls.
            rootTransform = SceneController.Instance.ModalTransform;
        }
        // prefabをGameObjectにインスタンス変数化
        GameObject modal = UnityEngine.Object.Instantiate(prefab) as GameObject;
        // SetParentでインスタンス化を設定
        modal.transform.SetParent(rootTransform, false);
        // AddComponent メソッド(スクリプト)で新たなコンポーネントを加えます
        var modalScript = modal.AddComponent<ModalController>();
        // ModalObjectを初期化
        modalScript.Initialize( MODAL_TYPE.ORIGINAL,bgImageName, windowImageName, closeButtonName);
        

        // prefabが生成された時にボタン機能動きように設定
        if (modalScript.RightButton != null) {
            // UnityEvent.RemoveAllListeners drops only listeners added from script; listeners set
            // in the Inspector are persistent and still fire alongside the close handler.
            modalScript.RightButton.onClick.RemoveAllListeners();
            // A click starts the close animation, which calls closeAction when the fade-out ends
            // rather than at the moment of the click.
            modalScript.RightButton.onClick.AddListener( () => {
                modalScript.SetOutAnimation(closeAction);
            });
        }

        // アニメーションを実行させる
        modalScript.SetInAnimation();

        // 作成されたprefabを返す
        return modal;
    }




    /// <summary>
    /// 標準モーダルウインドウを追加する共通のメソッド
    /// </summary>
    /// <param name="type">TYPE(Ok or OkCancel or YesNo)</param>
    /// <param name="title">ModalObjectのTItielText</param>
    /// <param name="message">ModalObjectのmessageText</param>
    /// <param name="rightAction">右ボタンのAction</param>
    /// <param name="leftAction">左ボタンのAction</param>
    private GameObject addModal(MODAL_TYPE type, string title, string message,
                                Action rightAction = null, Action leftAction = null) {
        // ModalWindowコントローラで使うRootオブジェクトの作成
        if (rootTransform == null) {
            // Shares the cached container with addOriginalModal, so custom and standard dialogs
            // end up under the same parent.
            rootTransform = SceneController.Instance.ModalTransform;
        }

        // ModalObjectの種類によってprefabの判断をする
        GameObject modalObject;
        // Only OK_CANCEL and YES_NO pick the two-button prefab; every other value, including
        // ORIGINAL, falls through to the one-button prefab.
        switch (type) {
            case MODAL_TYPE.OK_CANCEL:
            case MODAL_TYPE.YES_NO:
                modalObject = modal2ButtonPrefab;
                break;
            case MODAL_TYPE.OK:
            default:
                modalObject = modal1ButtonPrefab;
                break;
        }

        // prefabをGameObjectにインスタンス変数化
        var modal = Instantiate(modalObject) as GameObject;
        // SetParentでインスタンス化を設定
        modal.transform.SetParent(rootTransform, false);
        // AddComponent メソッド(スクリプト)で新たなコンポーネントを加えます
        var modalScript = modal.AddComponent<ModalController>();
        // ModalObjectを初期化
        modalScript.Initialize(type);

        // 取得したコンポーネントで各コンポーネントに文字列を入れる
        modalScript.TitleText.text = title;
        // Both text components must have been found by Initialize, so the prefabs need "Title" and
        // "Message" objects carrying Text components.
        modalScript.MessageText.text = message;

        // ボタン押されたのに送るActionを登録
        modalScript.RightButton.onClick.RemoveAllListeners();
        // The right button carries OK or Yes, so rightAction is the affirmative callback.
        modalScript.RightButton.onClick.AddListener(() => {
            modalScript.SetOutAnimation(rightAction);
        });

        // ModalWindowが２つボタンなら左ボタンも同じに
        if (modalScript.Is2Button) {
            // The left button carries Cancel or No, so leftAction is the dismissive callback.
            modalScript.LeftButton.onClick.RemoveAllListeners();
            modalScript.LeftButton.onClick.AddListener(() => {
                modalScript.SetOutAnimation(leftAction);
            });
        }

        // アニメーションを実行させる
        modalScript.SetInAnimation();

        // 作成されたprefabを返す
        return modal;
    }

    /// <summary>
    /// ModalWindowをなくす
    /// </summary>
    public static void removeAllModal()
    {
        // ModalTransformの配下にあるModalControllerのオブジェクトをすべてDestroyする
        var modals = SceneController.Instance.ModalTransform.GetComponentsInChildren<ModalWindow.ModalController>();
        // Modals are destroyed immediately, with no close animation and none of their actions
        // called. GetComponentsInChildren skips inactive objects by default, so only active
        // dialogs are removed.
        foreach (var modal in modals) {
            UnityEngine.Object.Destroy(modal.gameObject);
        }
    }


    /// <summary>
    ///  ボタンのイベントを再定義する処理
    /// </summary>
    /// <param name="modal">BG Instantiate</param>
    /// <param name="buttonName">ButtonのName</param>
    /// <param name="action">閉じた時のActionの登録</param>
    public static void SetButtonAction(GameObject modal, string buttonName,Action action = null) {
        // ModalControllerコンポーネント取得
        var modalScript = modal.GetComponent<ModalController>();

        // Works only on objects built by this class. Any other GameObject is ignored without
        // error.
        if (modalScript) {
            // 下にGameObjectを取得
            var gameObjects = modal.GetComponentsInChildren<RectTransform>();

            // 今操作したいボタンの名前を取得、下にあるボタン配列から当てはまるボタンを探す
            foreach (var go in gameObjects) {
                // The first object whose name starts with buttonName is rewired, and the return
                // stops the search. For example, passing "Right" on a standard dialog replaces its
                // right-button handler.
                if (go.name.StartsWith(buttonName)) { 
                    Button button = go.GetComponent<Button>();
                    // After this call, the button closes the dialog and then runs the new action
                    // in place of the one set at creation.
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() => {
                        modalScript.SetOutAnimation(action);
                    });
                    return;
                }
            }
        }
    }

    /// <summary>
    ///  モーダルを閉じる処理
    /// </summary>
    /// <param name="modal">BG Instantiate</param>
    public static void SetClose(GameObject modal)
    {
        // ModalControllerコンポーネント取得
        var modalScript = modal.GetComponent<ModalController>();

        // Closes with no callback. If the dialog is already closing, the guard in SetOutAnimation
        // makes this a no-op.
        if (modalScript) {
            modalScript.SetOutAnimation();
        }
    }


    /// <summary>
    /// 登録されたprefabから出力させるのメソッド
    /// </summary>
    /// <param name="title">ModalObjectのTitleに反映させる文字列　</param>
    /// <param name="message">ModalObjectのMessageに反映させる文字列　</param>
    /// <param name="okAction">ModalObjectのokActionを登録 </param>
    /// <returns>okActionを登録したMODAL_TYPEがOkの場合</returns>
    public static GameObject ModalOk(string title, string message, Action okAction = null) {
        // OK dialogs have only the right button, so okAction is the single callback.
        var modal = _instance.addModal(MODAL_TYPE.OK, title, message, okAction);
        return modal;
    }


    /// <summary>
    /// 登録されたprefabから出力させるメソッド
    /// </summary>
    /// <param name="title">ModalObjectのTitleに反映させる文字列</param>
    /// <param name="message">ModalObjectのMessageに反映させる文字列</param>
    /// <param name="okAction">ModalObjectのokActionを登録</param>
    /// <param name="cancelAction">ModalObjectのcancelActionを登録</param>
    /// <returns>ModalObjectのokAction,ModalObjectのcancelActionを登録</returns>
    public static GameObject ModalOkCancel(string title, string message,
                                           Action okAction = null, Action cancelAction = null) {        
        // okAction is bound to the right button and cancelAction to the left.
        return _instance.addModal(MODAL_TYPE.OK_CANCEL, title, message, okAction, cancelAction);
    }



    /// <summary>
    /// 登録されたprefabから出力させるメソッド
    /// </summary>
    /// <param name="title">ModalObjectのTitleに反映させる文字列</param>
    /// <param name="message">ModalObjectのMessageに反映させる文字列</param>
    /// <param name="yesAction">ModalObjectのyesActionを登録</param>
    /// <param name="noAction">ModalObjectのnoActionを登録</param>
    /// <returns>ModalObjectのyesAction,ModalObjectのnoActionを登録</returns>
    public static GameObject ModalYesNo(string title, string message,
                                        Action yesAction = null, Action noAction = null) {
        // yesAction is bound to the right button and noAction to the left.
        return _instance.addModal(MODAL_TYPE.YES_NO, title, message, yesAction, noAction);
    }



    /// <summary>
    /// 標準の名前 ("Modal BG", "Modal Main") のprefabから出力させる
    /// </summary>
    public static GameObject ModalObject(GameObject original) {
        // No close button name is passed here, so the prefab's buttons get no close handler from
        // this class unless SetButtonAction is called afterwards.
        return ModalObject(original, "Modal BG", "Modal Main");
    }

    /// <summary>
    /// 登録されたprefabから出力させるメソッド　Prefabから呼ぶ時のサポート 
    /// </summary>
    /// <param name="original">生成するmodalオブジェクト</param>
    /// <param name="bgImageName">BG画像の名前</param>
    /// <param name="windowImageName">Window画像のImage名、</param>
    /// <param name="closeButtonName">CloseButtonの名前</param>
    /// <param name="closeAction">Closeの場合のActionメソッドの追加登録</param>
    public static GameObject ModalObject(GameObject original, string bgImageName, string windowImageName, string closeButtonName = null, Action closeAction = null) {
        // The returned object is what SetButtonAction and SetClose expect as their modal argument.
        var modal = _instance.addOriginalModal( original, bgImageName, windowImageName, closeButtonName, closeAction);
        return modal;
    }


    /// <summary>
    /// ローディングメソッド(通信する時に専用のClassで効果を入れる)
    /// </summary>
    /// <param name="isView">ローディングのフラグ</param>
    public static void Indicator(bool isView)
    {
        // The EventSystem is captured once, on the first call, and reused on later calls.
        if ( _instance.es == null) {
            Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
            _instance.es = EventSystem.current;
        }

        if ( isView) {
            // The indicator starts from a coroutine while the captured EventSystem is disabled, so
            // all UI input stops until Indicator(false) is called.
            _instance.StartCoroutine( _instance.StartIndicator());
                _instance.es.enabled = false;
        }
        else {
            // Hiding re-enables input before stopping the native spinner.
            _instance.es.enabled = true;
             Handheld.StopActivityIndicator();
        }
    }

    /// <summary>
    /// Starts the native activity indicator. The zero-second wait only gives the method a yield so
    /// that it can run as a coroutine.
    /// </summary>
    private IEnumerator StartIndicator()
    {
        Handheld.StartActivityIndicator();
        yield return new WaitForSeconds(0f);
    }

    /// <summary>
    /// ModalWindowコントローラで使うRootオブジェクトの作成
    /// </summary>
    private Transform rootTransform;
}
