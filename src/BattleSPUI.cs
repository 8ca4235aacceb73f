/*
 * SP gauge and drag button for the player's first SP attack, jobCard.spAttack1. ViewSP draws the
 * current SP as two stacked bars, each covering one SP cost, and Update runs long-press detection
 * and the recast cooldown overlay. Dragging from the button, when BattleMain allows it, spawns an
 * arrow that follows the pointer, hit-tests the targets BattleMain supplied at drag start, and
 * ends in an SP attack or a cancel. All battle actions go through BattleMain as IBattleSPUI;
 * Initialize and then SetSPAttack must run before pointer input or ViewSP.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// SP UI
/// </summary>
public class BattleSPUI : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, ICanvasRaycastFilter
{
    [SerializeField]
    [Tooltip("矢印prefab GameObject")]
    GameObject BattleArrowPrefab;

    [SerializeField]
    [Tooltip("ブロック GameObject")]
    private GameObject blockObject;

    [Tooltip("SP値 Number")]
    [SerializeField]
    NumberUI valueNumber;
    [Tooltip("SP値 マスク1")]
    [SerializeField]
    RectTransform value1Mask;
    [Tooltip("SP値 イメージ1")]
    [SerializeField]
    RectTransform value1;
    [SerializeField]
    [Tooltip("SP値 マスク2")]
    RectTransform value2Mask;
    [Tooltip("SP値 イメージ2")]
    [SerializeField]
    RectTransform value2;

    [SerializeField]
    [Tooltip("クールダウン")]
    private Image coolDownImage;

    [SerializeField]
    [Tooltip("クールダウン Sprite")]
    private Sprite[] coolDownSprites;
    private int coolDownSpritesMax;
    /// <summary>
    /// -1 means no cooldown sprite chosen yet, so the first visible frame is always assigned.
    /// </summary>
    private int coolDownSpritesIndex = -1;

    /// <summary>
    /// Counts down from coolDownMaxTime; the ratio of the two picks the cooldown frame.
    /// </summary>
    private float coolDownTime = 0;
    private float coolDownMaxTime = 0;

    #region Pointer
    private bool isPointerDown = false;
    /// <summary>
    /// Set once a press has lasted 0.2 seconds; decides whether an end of hold is sent on release.
    /// </summary>
    private bool isHold = false;
    private float holdTime = 0;
    private bool isDragging;

    private IBattleSPUI iBattle;
    private BattleMain battleMain;
    private GameObject arrowMain;       // 矢印ルート
    GoTween arrowTween;
    #endregion


    private RectTransform panelRectTransform;
    private RectTransform dragTargetRectTransform;
    private Vector2 localPosition;

    BattleMain.BattlePlayer player;
    BattleMain.BattleCard DragSelectCard;
    /// <summary>
    /// Target supplier handed out by IActionSPStart and queried on every drag hit test.
    /// </summary>
    System.Func<List<BattleMain.BattleCard>> GetTargets;

    private EffectController.PlayEffectObject activeEffect;

    private bool _viewActive;
    public bool ViewActive
    {
        get
        {
            return _viewActive;
        }
        set
        {
            // Acts only on a change, so repeated sets do not restart the effect; showing moves it
            // to the button first.
            if(_viewActive != value)
            {
                _viewActive = value;
                if(value == true)
                {
                    activeEffect.SetPosition(transform.position);
                    activeEffect.StartAnimation();
                }
                else
                {
                    activeEffect.EndAnimation();
                }
            }
        }
    }

    public void Initialize(BattleMain script, RectTransform trans)
    {
        battleMain = script;
        iBattle = script;

        coolDownSpritesIndex = -1;
        coolDownSpritesMax = coolDownSprites.Length;

        activeEffect = EffectController.Instance.LoopEffect("effect802", default(Vector3));

        dragTargetRectTransform = trans;
        // The parent's RectTransform is the panel whose local space the pointer is converted into
        // during drags.
        panelRectTransform = this.transform.parent.GetComponent<RectTransform>();

        // Blocked until SetSPAttack finds an SP attack on the player's job card.
        blockObject.SetActive(true);

    }

    public void SetSPAttack(BattleMain.BattlePlayer player)
    {
        this.player = player;
        if (this.player.jobCard.spAttack1 == null)
        {
            blockObject.SetActive(true);
        }
        else
        {
            blockObject.SetActive(false);
        }

        // Forces a full redraw with the bars placed directly and no pop animation.
        ViewSP(true);
    }

    void Update()
    {
        if (isPointerDown)
        {
            // Hold time uses Time.deltaTime, not BattleWait.timeScale, so the 0.2 second threshold
            // ignores battle speed and BattleWait pause.
            holdTime += Time.deltaTime;

            if (holdTime >= 0.2f && isHold == false &&
                player.jobCard.spAttack1 != null)
            {
                isHold = true;
                iBattle.IActionBeginHoldSP(player.jobCard.spAttack1);
            }
        }

        // SPクールダウン
        if (coolDownTime > 0)
        {
            if (BattleWait.isPause == false)
            {
                // The cooldown drains only while BattleWait is not paused, and faster at a higher
                // BattleWait.timeScale.
                coolDownTime -= (Time.deltaTime * BattleWait.timeScale);
            }

            // The frame index grows as the cooldown drains; e.g. 10 sprites and a 5 s recast: at 5
            // s left it is 10-10-1 = -1 (hidden), at 2.5 s 10-5-1 = 4, and just above 0 it is 9,
            // the last sprite.
            int spIndex = coolDownSpritesMax - (int)(coolDownSpritesMax * coolDownTime / coolDownMaxTime);
            spIndex -= 1;
            // The overlay hides at the very start and as soon as the time reaches zero, after
            // which this branch stops running.
            if (spIndex < 0 || coolDownTime <= 0)
            {
                coolDownImage.enabled = false;
            }
            else
            {
                coolDownImage.enabled = true;
                if (coolDownSpritesIndex != spIndex)
                {
                    coolDownSpritesIndex = spIndex;
                    Sprite sprite = coolDownSprites[spIndex];
                    coolDownImage.sprite = sprite;
                }
            }
        }
    }

    public void SetCoolDown()
    {
        // Starts a full cooldown; both values come from the job card's recast time.
        coolDownTime = player.jobCard.spRecastTime;
        coolDownMaxTime = player.jobCard.spRecastTime;
    }

    /// <summary>
    /// 数値アニメーション
    /// </summary>
    /// <param name="trans"></param>
    void ViewNumberAnimation(Transform trans)
    {
        // Running tweens on the transform are completed first, jumping them to their end values
        // before the current scale is read as the base of the new pop.
        List<GoTween> list = Go.tweensWithTarget(trans);
        if(list != null)
        {
            foreach(GoTween tween in list)
            {
                tween.complete();
            }
        }

        Vector3 enlargementScale = trans.localScale * 1.2f;
        Vector3 originalScale = trans.localScale;

        GoTween uptween = new GoTween(trans, 0.2f,
            new GoTweenConfig().scale(enlargementScale));

        GoTween downtween = new GoTween(trans, 0.2f,
            new GoTweenConfig().scale(originalScale));

        GoTweenChain chain = new GoTweenChain();
        // Grows to 1.2 times in 0.2 s, holds 0.6 s, then returns in 0.2 s: one second at time
        // scale 1, removed when done.
        chain.append(uptween).appendDelay(0.6f).append(downtween);
        chain.autoRemoveOnComplete = true;
        chain.timeScale = BattleWait.timeScale;
        chain.play();
    }

    /// <summary>
    /// カードSP描画
    /// </summary>
    public void ViewSP(bool initialize = false)
    {
        if(player.jobCard.spAttack1 == null)
        {
            return;
        }

        int value = player.jobCard.sp;            // SP値
        // Redraws only when the displayed number differs from the job card's SP, or on a forced
        // initialize.
        if (valueNumber.Number != value || initialize)
        {
            int cost = player.jobCard.spAttack1.spCost;         // 発動SP値

            // The sound plays only when SP crosses from below the cost to at least the cost,
            // comparing the old shown number with the new value.
            if (valueNumber.Number < cost && cost <= value)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se237", 0f, false);
            }

            valueNumber.Number = value;

            if (!initialize)
            {
                ViewNumberAnimation(transform);
            }

            // Both bars use value1's height; a zero offset leaves a bar fully shown.
            float height = value1.sizeDelta.y;
            Vector3 mask1 = Vector3.zero;
            Vector3 img1 = Vector3.zero;
            Vector3 mask2 = Vector3.zero;
            Vector3 img2 = Vector3.zero;

            if (value < cost)
            {
                // SPゲージ1/1
                // value < cost
                float ly = value;
                // Each mask moves down by the unfilled part and its image up by the same amount;
                // e.g. height 100, cost 50, SP 20 gives y = 100*20/50-100 = -60, so 40 of 100
                // shows.
                float y = height * ly / cost - height;
                mask1.y = y; img1.y = -y;

                // An offset of -height hides the second bar completely.
                y = -height;
                mask2.y = y; img2.y = -y;
            }
            else if (value < cost * 2)
            {
                // SPゲージ2/2
                // cost <= value < cost*2

                float ly = (float)(value - cost);
                // The first bar keeps zero offsets and stays full; the second fills with the SP
                // above one cost, e.g. SP 70 with cost 50 gives the same -60 as above.
                float y = height * ly / cost - height;
                mask2.y = y; img2.y = -y;
            }
            else
            {
                // SPゲージ3/3
                // value >= cost*2
            }

            // Initialize places the bars at once; later updates slide them over 0.2 s at the
            // battle time scale.
            if(initialize == true)
            {
                value1Mask.localPosition = mask1;
                value1.localPosition = img1;
                value2Mask.localPosition = mask2;
                value2.localPosition = img2;
            }
            else
            {
                float ts = BattleWait.timeScale;
                value1Mask.localPositionTo(0.2f, mask1).timeScale = ts;
                value1.localPositionTo(0.2f, img1).timeScale = ts;
                value2Mask.localPositionTo(0.2f, mask2).timeScale = ts;
                value2.localPositionTo(0.2f, img2).timeScale = ts;
            }
        }
    }

    #region Pointer
    public void OnPointerDown(PointerEventData eventData)
    {
        isPointerDown = true;
        isHold = false;
        holdTime = 0;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerDown = false;

        // An end of hold is sent only if Update already began one for this press.
        if (isHold == true && player.jobCard.spAttack1 != null)
        {
            iBattle.IActionEndHoldSP(player.jobCard.spAttack1);
        }
    }

    /// <summary>
    /// ドラッグセレクト開始
    /// </summary>
    /// <param name="data"></param>
    public void OnBeginDrag(PointerEventData data)
    {
        if (player.jobCard.spAttack1 == null)
        {
            return;
        }

        // SPがドラッグ可能かチェック
        if(iBattle.IActionSPEnabled(player, player.jobCard.spAttack1) == false)
        {
            return;
        }

        isDragging = true;
        DragSelectCard = null;

        // ドラッグ開始
        iBattle.IActionSPStart(player, player.jobCard.spAttack1, out GetTargets);

        // The button's local position is the arrow origin in panel space, used by OnDrag for
        // length and angle.
        this.localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y);
        this.arrowMain = Instantiate(BattleArrowPrefab);
        this.arrowMain.transform.position = new Vector3(0, 0);

        arrowMain.transform.SetParent(dragTargetRectTransform, false);

        // The arrow root's position in the drag target combines the button's and its panel's local
        // positions.
        Vector3 position = new Vector3(localPosition.x + panelRectTransform.localPosition.x,
                                       localPosition.y + panelRectTransform.localPosition.y);
        arrowMain.GetComponent<RectTransform>().localPosition = position;

        GameObject arrowChild = arrowMain.transform.GetChild(0).GetChild(0).gameObject;
        // The arrow's inner child slides to half its height over 4 seconds, repeating until the
        // drag ends.
        GoTweenConfig arrowTweenConfig = new GoTweenConfig()
            .localPosition(new Vector3(0, arrowChild.GetComponent<RectTransform>().sizeDelta.y / 2), false)
            .setIterations(-1);     // ループ
        arrowTween = new GoTween(arrowChild.transform, 4.0f, arrowTweenConfig);
        Go.addTween(arrowTween);
    }

    /// <summary>
    /// 対象カードが存在するかを返す
    /// </summary>
    /// <param name="screenPosition"></param>
    /// <param name="selectCard"></param>
    /// <returns></returns>
    private bool isSelectCard(Vector2 screenPosition, out BattleMain.BattleCard selectCard)
    {
        bool isSelect = false;
        selectCard = null;

        List<BattleMain.BattleCard> list = GetTargets.Invoke();
        foreach (BattleMain.BattleCard battleCard in list)
        {
            RectTransform rectTransform = battleMain.BattleFieldCanvas.GetBattlePositionTransform(battleCard.isThisSide, battleCard.battlePosition);
            // The slot position is brought into the panel's local space to compare with the
            // pointer point.
            Vector2 childPosition = (Vector2)(rectTransform.localPosition - panelRectTransform.localPosition);
            float distance = Vector2.Distance(screenPosition, childPosition);
            float slotDiagonal = Vector2.Distance(Vector2.zero, rectTransform.sizeDelta);

            // A hit lies inside half the slot diagonal, a circle around the slot; e.g. a 100 by
            // 140 slot has a diagonal of about 172, so a radius of about 86. The first target in
            // list order wins.
            if (slotDiagonal * 0.5f > distance)
            {
                isSelect = true;
                selectCard = battleCard;
                break;
            }
        }
        return isSelect;
    }

    /// <summary>
    /// ドラッグ中呼び出される
    /// </summary>
    /// <param name="data"></param>
    public void OnDrag( PointerEventData data )
    {
        if (isDragging == false)
        {
            return;
        }

        Vector2 screenPosition;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, data.position, data.pressEventCamera, out screenPosition);

        BattleMain.BattleCard selectCard;
        bool isSelect = isSelectCard(screenPosition, out selectCard);

        // BattleMain is notified only when the hovered target changes, including a change to none
        // (null).
        if(DragSelectCard != selectCard)
        {
            DragSelectCard = selectCard;
            iBattle.IActionSPSelect(player, player.jobCard.spAttack1, isSelect, DragSelectCard);
        }

        var dis = Vector2.Distance(localPosition, screenPosition);
        // The arrow stretches to the distance from the button to the pointer.
        arrowMain.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(arrowMain.transform.GetComponent<RectTransform>().sizeDelta.x, dis);
        var angle = Mathf.Atan2(screenPosition.y - localPosition.y, screenPosition.x - localPosition.x);
        // Atan2 radians become degrees; the -90 turns the arrow's up axis toward the pointer, e.g.
        // a pointer straight to the right gives angle 0 and rotation -90.
        arrowMain.transform.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, 180 * angle / 3.1415f - 90);
    }

    // ドラッグ終了
    public void OnEndDrag(PointerEventData data)
    {
        if (isDragging == false)
        {
            return;
        }

        isDragging = false;

        // The looping arrow tween is stopped and the arrow removed; the hit test below still uses
        // the release point.
        arrowTween.destroy();

        Destroy(arrowMain);

        Vector2 screenPosition;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, 
            data.position, data.pressEventCamera, out screenPosition);

        BattleMain.BattleCard selectCard;

        bool isSelect = isSelectCard(screenPosition, out selectCard);

        // A release over a target fires the SP attack; anywhere else cancels.
        if (isSelect == true)
        {
            // SPアタック
            iBattle.IActionSPAttack(player, player.jobCard.spAttack1, selectCard);
        }
        else
        {
            iBattle.IActionSPCancel();
        }

        // Clearing the press keeps Update from counting hold time after the drag.
        isPointerDown = false;

        if (isHold == true)
        {
            iBattle.IActionEndHoldSP(player.jobCard.spAttack1);
        }
    }
    #endregion

    /// <summary>
    /// ドラッグ中リターン
    /// </summary>
    /// <param name="sp"></param>
    /// <param name="eventCamera"></param>
    /// <returns></returns>
    public bool IsRaycastLocationValid( Vector2 sp, Camera eventCamera )
    {
        // While dragging the button reports no raycast hit, so pointer raycasts pass through it to
        // whatever lies beneath.
        return (isDragging == false);
    }

}
