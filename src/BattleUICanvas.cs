/*
 * Drives the battle's screen overlay. Short-lived pop-ups (damage numbers, speech balloons,
 * tutorial text and images, debug windows) are parented under effectRect and animated with GoKit,
 * while persistent widgets live on mainRect or on serialized objects that are switched on and off.
 * Initialize must run first, because it stores the BattleMain used for field positions and creates
 * the stamp and image dictionaries. Per-player stamp widgets are registered by SetPlayer and then
 * looked up by StampUI and ViewStamp. Battle animations copy BattleWait.timeScale when they are
 * built, while the tutorial text and image fades set no time scale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// Implements IPointerClick so tutorial text objects can report clicks back through IClickObject.
/// </summary>
public class BattleUICanvas : MonoBehaviour , IPointerClick {
    /// <summary>
    /// Set while ViewSkill's card panel is open, so a second ViewSkill closes the first before it
    /// reuses leftSkillTextObject.
    /// </summary>
    [System.NonSerialized] private bool isViewSkill;
    [System.NonSerialized] private bool isViewCharge;
    [System.NonSerialized] private bool isAnimation;

    [Tooltip("ダメージ、メッセージ")]
    [Header("RectTransform"), SerializeField] private RectTransform effectRect;
    [Tooltip("UI"), SerializeField] private RectTransform mainRect;
    [Tooltip("GameObject")]
    [Header("配置選択中の説明メッセージ"), SerializeField] private GameObject putSelectMessageObject;
    [Tooltip("BattleDeckCountUI")]
    [Header("デッキ残り枚数表示"), SerializeField] private BattleDeckCountUI battleDeckCountUI;
    [Header("バトルスキップ中の画面マスク")]
    [Tooltip("GameObject"), SerializeField] private GameObject skipMaskObject;
    [Header("クエストモードUI")]
    [Tooltip("ストップボタン GameObject"), SerializeField] private GameObject questStopObject;
    [Header("リプレイモードUI")]
    [Tooltip("ストップボタン GameObject"), SerializeField] private GameObject replayStopObject;
    [Tooltip("早送りボタン GameObject"), SerializeField] private GameObject replaySpeedObject;
    [Tooltip("右側の使用されたスキル表示")]
    [Header("スキル表示"), SerializeField] private GameObject rightSkillTextObject;
    [Tooltip("左側のカードのスキル表示"), SerializeField] private GameObject leftSkillTextObject;
    [Header("ダメージ表示")]
    [Tooltip("GameObject"), SerializeField] private GameObject damageViewPrefab;
    [Header("メッセージ表示")]
    [Tooltip("プレイヤー GameObject"), SerializeField] private GameObject battlePlayerMessagePrefab;
    [Tooltip("ユニット GameObject"), SerializeField] private GameObject battleUnitMessagePrefab;
    [Header("スタンプ表示")]
    [Tooltip("GameObject"), SerializeField] private GameObject battleStampUIPrefab;
    [Header("チュートリアル表示")]
    [Tooltip("テキスト GameObject"), SerializeField] private GameObject uiTextPrefab;
    [Tooltip("イメージ GameObject"), SerializeField] private GameObject uiImagePrefab;
    private GameObject uiTextObject;
    /// <summary>
    /// Tutorial images keyed by the caller's index, one image per index; a new UIImageAdd with the
    /// same index replaces the old one.
    /// </summary>
    private Dictionary<int, GameObject> uiImageDic;
    /// <summary>
    /// Close callback of the current tutorial text, taken and cleared by IClickObject on the
    /// matching click.
    /// </summary>
    private System.Action uiTextClose;
    [Header("デバッグ表示")]
    [Tooltip("GameObject"), SerializeField] private GameObject battleDebugUIPrefab;


    /// <summary>
    /// Stamp widget for each player, filled by SetPlayer; StampUI and ViewStamp throw
    /// KeyNotFoundException for a player that was never registered.
    /// </summary>
    private Dictionary<BattleMain.BattlePlayer, BattleStampUI> BattleStampUIDic;

    private BattleMain battleMain;
    /// <summary>
    /// Must run before SetPlayer, UIImageAdd and the stamp methods, which depend on battleMain and
    /// the dictionaries created here.
    /// </summary>
    public void Initialize(BattleMain script) {
        battleMain = script;

        battleDeckCountUI.Initialize();

        leftSkillTextObject.SetActive(false);
        putSelectMessageObject.SetActive(false);
        uiImageDic = new Dictionary<int, GameObject>();

        BattleStampUIDic = new Dictionary<BattleMain.BattlePlayer, BattleStampUI>();
    }
    public void SetQuest(bool isQuest) {
        questStopObject.SetActive(isQuest);
    }

    public void SetReplay(bool isReplay) {
        replayStopObject.SetActive(isReplay);
        replaySpeedObject.SetActive(isReplay);
    }
    public void SetDebugMode(bool isDebug) {
    }

    public void SetPlayer(BattleMain.BattlePlayer player) {
        // The stamp is placed where the player's job card stands on the battle field.
        var pos = this.battleMain.BattleFieldCanvas.GetBattlePositionTransform(player.jobCard.isThisSide, player.jobCard.battlePosition);

        var obj = GameObject.Instantiate(battleStampUIPrefab);
        obj.transform.localPosition = pos.localPosition;
        // With worldPositionStays false, the copied localPosition becomes the offset inside
        // mainRect; SetAsFirstSibling then draws the stamp beneath mainRect's other children.
        obj.transform.SetParent(mainRect, false);
        obj.transform.SetAsFirstSibling();

        var stamp = obj.GetComponent<BattleStampUI>();
        stamp.Initialize(battleMain);
        stamp.SetPlayer(player);

        // Registering the same player again replaces its lookup entry.
        BattleStampUIDic[player] = stamp;
    }

    // メインプレイヤーのデッキ残り枚数表示
    public void ViewMainPlayerDeckCount(int num) {
        battleDeckCountUI.SetPlayerDeckCount(num);
    }

    public void ViewPutSelectMessage(bool isView) {
        putSelectMessageObject.SetActive(isView);
    }

    // 特技表示
    public void ViewSkill(BattleMain.BattleCard card) {
        if (isViewSkill) ViewSkillClose();

        isViewSkill = true;
        leftSkillTextObject.SetActive(true);
        leftSkillTextObject.GetComponent<BattleSkillTextUI>().SetSkillCard(card);
    }
    public void ViewSkillClose() {
        isViewSkill = false;
        leftSkillTextObject.SetActive(false);
    }

    // 使用した特技
    public void AddUseSkill(Skill skill) {
        rightSkillTextObject.GetComponent<BattleSkillTextUI>().AddSkill(skill);
    }

    // 必殺技表示
    public void ViewSPAttack(SPAttack sp) {
        // Uses the same panel as ViewSkill but leaves isViewSkill untouched.
        leftSkillTextObject.SetActive(true);
        leftSkillTextObject.GetComponent<BattleSkillTextUI>().SetSPAttack(sp);
    }
    public void ViewSPAttackClose() {
        leftSkillTextObject.SetActive(false);
    }

    // ダメージ表示
    public void ViewDamage(int damage, Vector3 position, float delay) {
        // Only negative values are shown, as their magnitude: -35 displays 35, while 0 or any
        // positive value shows nothing.
        if (damage >= 0) return;

        var obj = GameObject.Instantiate(damageViewPrefab);
        obj.transform.SetParent(effectRect, false);
        obj.transform.position = position;
        // Starts at zero scale so the number stays invisible during the delay.
        obj.transform.localScale = Vector3.zero;

        var num = obj.GetComponent<NumberUI>();

        var cvs = obj.GetComponent<CanvasGroup>();

        damage = Mathf.Abs(damage);
        num.Number = damage;

        // 演出
        var tween1 = new GoTween(obj.transform, 0.2f, new GoTweenConfig().scale(Vector3.one* 1.4f).setEaseType(GoEaseType.Linear));
        var tween2 = new GoTween(obj.transform, 0.2f, new GoTweenConfig().scale(Vector3.one));

        var tween3 = new GoTween(cvs, 0.2f, new GoTweenConfig().floatProp("alpha", 0.0f));

        // Timeline: the delay, then grow to 1.4x in 0.2 s, settle to 1x in 0.2 s, hold 0.6 s and
        // fade out in 0.2 s; with a delay of 0.5 and timeScale 1 the number is gone after 1.7 s.
        var chain = new GoTweenChain();
        chain.appendDelay(delay).append(tween1).append(tween2);
        chain.appendDelay(0.6f).append(tween3);
        chain.autoRemoveOnComplete = true;
        // The scale is copied now, so changing BattleWait.timeScale later does not change the
        // speed of this running chain.
        chain.timeScale = BattleWait.timeScale;
        chain.play();

        chain.setOnCompleteHandler((action) => {
            GameObject.Destroy(obj);
        });
    }

    // メッセージ表示
    public void ViewMessage(BattleMain.BattleCard card, string message) {
        // プレイヤー
        GameObject obj = null;

        // Always zero, so the balloon appears immediately.
        float delay = 0.0f;
        var pos = this.battleMain.BattleFieldCanvas.GetBattlePositionTransform(card.isThisSide, card.battlePosition);

        // Player cards use a balloon that shows the card name as well as the message; every other
        // card gets the unit balloon with the message only.
        if (card.isPlayer) {
            obj = GameObject.Instantiate(battlePlayerMessagePrefab);
            obj.GetComponent<BattleMessageUI>().SetTextName(card.name);
            obj.GetComponent<BattleMessageUI>().SetTextMessage(message);
        }
        else {
            obj = GameObject.Instantiate(battleUnitMessagePrefab);
            obj.GetComponent<BattleMessageUI>().SetTextMessage(message);
        }

        obj.transform.SetParent(effectRect, false);
        obj.transform.localPosition = pos.localPosition;
        obj.transform.localScale = Vector3.zero;

        // 演出
        var tween1 = new GoTween(obj.transform, 0.1f, new GoTweenConfig().scale(Vector3.one).setEaseType(GoEaseType.Linear));
        var chain = new GoTweenChain();

        // Pops in over 0.1 s and stays for 2 s; the completion handler then destroys it.
        chain.appendDelay(delay).append(tween1).appendDelay(2.0f);
        chain.autoRemoveOnComplete = true;
        chain.timeScale = BattleWait.timeScale;
        chain.play();

        chain.setOnCompleteHandler((action) => {
            GameObject.Destroy(obj);

        });
    }

    // スタンプ
    public void StampUI(BattleMain.BattlePlayer player) {
        // Toggles the player's stamp picker between open and closed.
        if (BattleStampUIDic[player].IsOpen) {
            BattleStampUIDic[player].CloseStampSelect();
        }
        else {
            BattleStampUIDic[player].OpenStampSelect();
        }
    }
    public void ViewStamp(BattleMain.BattlePlayer player, int no) {
        BattleStampUIDic[player].ViewStamp(no);
    }

    // スキップマスク
    public void SkipMask(bool isMask) {
        skipMaskObject.SetActive(isMask);
    }

    // チュートリアル
    public void UIText(string text, float time, System.Action close) {
        var obj = GameObject.Instantiate(uiTextPrefab);
        obj.transform.SetParent(effectRect, false);

        var textUI = obj.GetComponent<BattleMessageUI>();
        textUI.SetTextMessage(text);

        // Only one tutorial text exists at a time: the previous one is destroyed with no fade-out,
        // and its close callback is overwritten without being invoked.
        if(uiTextObject != null) {
            GameObject.Destroy(uiTextObject);
        }

        uiTextObject = obj;
        uiTextClose = close;

        var click = obj.GetComponent<UIPointerClickObject>();
        if (click == null) click = obj.AddComponent<UIPointerClickObject>();
        // The click component reports back to IClickObject, which compares the object with
        // uiTextObject.
        click.pointerClick = this;
        click.clickTime = time;


        var imgObj = textUI.BaseImage;
        var imgRect = imgObj.rectTransform;

        var imgObjC = imgObj.gameObject.GetComponent<CanvasGroup>();
        if (imgObjC == null) imgObjC = imgObj.gameObject.AddComponent<CanvasGroup>();

        // Opens from half size and fully transparent; both tweens are inserted at time 0 of the
        // flow, so the fade and the scale run together for 0.2 s.
        imgRect.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        imgObjC.alpha = 0.0f;

        var tween1 = new GoTween(imgObjC, 0.2f, new GoTweenConfig().floatProp("alpha", 1.0f));
        var tween2 = new GoTween(imgRect, 0.2f, new GoTweenConfig().scale(1.0f).setEaseType(GoEaseType.QuadOut));

        var flow = new GoTweenFlow();
        flow.insert(0.0f, tween1).insert(0.0f, tween2);

        flow.autoRemoveOnComplete = true;
        flow.play();
    }

    public void IClickObject(GameObject obj) {
        // Clicks from a text that UIText has already replaced are ignored.
        if(uiTextObject == obj) {
            // References are cleared before the fade starts, so a UIText call during the 0.2 s
            // close animation keeps its own object and callback.
            uiTextObject = null;
            var close = uiTextClose;
            uiTextClose = null;
            var textUI = obj.GetComponent<BattleMessageUI>();
            var imgObj = textUI.BaseImage;
            var imgRect = imgObj.rectTransform;
            var imgObjC = imgObj.gameObject.GetComponent<CanvasGroup>();

            var tween1 = new GoTween(imgObjC, 0.2f, new GoTweenConfig().floatProp("alpha", 0.0f));
            var tween2 = new GoTween(imgRect, 0.2f, new GoTweenConfig().scale(0.5f).setEaseType(GoEaseType.QuadOut));

            var flow = new GoTweenFlow();
            flow.insert(0.0f, tween1).insert(0.0f, tween2);

            flow.autoRemoveOnComplete = true;
            flow.setOnCompleteHandler((_tween) => {
                // The callback is taken at click time so it runs at most once per text.
                if (close != null) {
                    close.Invoke();
                }
                GameObject.Destroy(obj);
            });

            flow.play();
        }
    }

    // UI追加
    public void UIImageAdd(int imageIndex, string imageName, Vector2 pos, Vector2 size) {
        var obj = GameObject.Instantiate(uiImagePrefab);
        obj.transform.SetParent(effectRect, false);

        var rect = obj.GetComponent<RectTransform>();
        rect.localPosition = pos;
        rect.sizeDelta = size;

        // The sprite is loaded from the "image" asset bundle under imageName.
        obj.GetComponent<UnityEngine.UI.Image>().sprite = AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", imageName);
        // Called before the new object is stored, so it fades out only the image previously held
        // at this index.
        UIImageDel(imageIndex);

        uiImageDic[imageIndex] = obj;

        var img = obj.GetComponent<UnityEngine.UI.Image>();
        var color = img.color;
        // Fades in from alpha 0 to the prefab's own colour over 0.2 s.
        img.color = new Color(color.r, color.g, color.b, 0.0f);

        var tween1 = new GoTween(img, 0.2f, new GoTweenConfig().colorProp("color", color));
        Go.addTween(tween1);
    }

    // UI削除
    public void UIImageDel(int imageIndex) {
        if (uiImageDic.ContainsKey(imageIndex)) {
            var imageObj = uiImageDic[imageIndex];
            // Removed from the dictionary at once, so the index is free for a new image while this
            // one fades out.
            uiImageDic.Remove(imageIndex);

            var img = imageObj.GetComponent<UnityEngine.UI.Image>();
            var color = img.color;

            var tween1 = new GoTween(img, 0.2f, new GoTweenConfig().colorProp("color", new Color(color.r, color.g, color.b, 0.0f)));
            tween1.setOnCompleteHandler((_tween) =>
            {
                // Stops every tween on the transform, such as the repeating move from UIImageMov,
                // before the object is destroyed.
                imageObj.transform.TweensDestroy();
                GameObject.Destroy(imageObj);
            });

            Go.addTween(tween1);
        }
    }

    // UI移動
    public void UIImageMov(int imageIndex, float time, Vector2 pos) {
        // Unknown indexes are ignored.
        if (uiImageDic.ContainsKey(imageIndex)) {
            var imageObj = uiImageDic[imageIndex];

            // With -1 iterations GoKit repeats the move toward pos without end; UIImageDel stops
            // it through TweensDestroy.
            var tween = new GoTween(imageObj.transform, time, new GoTweenConfig().localPosition(pos).setIterations(-1));
            Go.addTween(tween);
        }
    }

    // デバッグウィンドウ表示
    public void DebugWindow(BattleMain.BattleCard card, List<string> debugMenus, List<Action> debugActions) {
        var obj = GameObject.Instantiate(battleDebugUIPrefab);
        var debugWindow = obj.GetComponent<BattleDebugUI>();
        debugWindow.Initialize(debugMenus, debugActions);

        obj.transform.SetParent(effectRect, false);
        // Placed at the card object's local position, applied after parenting to effectRect.
        obj.transform.localPosition = card.battleCardObject.transform.localPosition;
    }
}
