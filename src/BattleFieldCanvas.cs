/*
 * Draws and animates the battle field: the two player job cards, the three field slots per side,
 * card placement, attacks, skill effects, damage shakes and discarding, plus a dimmed
 * target-selection mode. Initialize must run first, since it stores the BattleMain reference and
 * builds the looping slot markers and the VS effect that later calls use. Most view methods start
 * tweens or coroutines and return a fixed or computed duration in seconds, so the caller can wait
 * before the next step. Every slot lookup goes through GetBattlePositionTransform, and each card's
 * on-screen object lives in its battleCardObject field, which these methods create, replace,
 * reparent and finally clear. Tweens and waits use BattleWait.timeScale, so battle speed changes
 * scale all timings together.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/*
 * 戦闘場 BattleFieldCanvas
 */
public class BattleFieldCanvas : MonoBehaviour, IPointerClick
{

    [Header("各種参照 prefab")]
    [SerializeField][Tooltip("カード prefab")]
    GameObject battleCardUI;
    [Tooltip("ジョブカード prefab")]
    [SerializeField] GameObject battleJobCardUI;
    [SerializeField][Tooltip("対象選択の黒 prefab")]
    GameObject blackImage;
    [SerializeField][Tooltip("バトル開始エフェクト prefab")]
    GameObject BattleVSEffectPrefab;
    /// <summary>
    /// Dark overlay for target selection; created by SelectTarget and destroyed by IClickObject.
    /// </summary>
    GameObject fillImage;

    /// <summary>
    /// Parent for every object this class spawns, and the object shaken by DamageEffect and drawn
    /// into by SetBG.
    /// </summary>
    [SerializeField] RectTransform mainRect;

    [Header("各種座標 RectTransform")]
    [SerializeField] RectTransform player1Rect;  // 自プレイヤー
    [SerializeField] RectTransform player2Rect;  // 敵プレイヤー
    [SerializeField] RectTransform card1Rect;
    [SerializeField] RectTransform card2Rect;
    [SerializeField] RectTransform card3Rect;
    [SerializeField] RectTransform card4Rect;
    [SerializeField] RectTransform card5Rect;
    [SerializeField] RectTransform card6Rect;

    [Header("プレイヤー演出 スクリプト参照")]
    [SerializeField]
    [Tooltip("script")]
    BattlePlayerEffect battlePlayerEffect;

    BattleMain battleMain;

    BattleJobCardUI player1UI;
    BattleJobCardUI player2UI;
    BattleVSEffect battleVSEffect; 

    public RectTransform MainRect { get { return mainRect; } }

    /// <summary>
    /// Turns pointer hit-testing for this canvas on or off through the GraphicRaycaster on the same
    /// GameObject.
    /// </summary>
    public bool CanvasRaycasterEnabled {
        get { return GetComponent<GraphicRaycaster>().enabled; }
        set { GetComponent<GraphicRaycaster>().enabled = value; }
    }

    /// <summary>
    /// START and SELECT both start markers on the given targets in ViewSPEffects; ViewPutEffect
    /// acts only on START and END.
    /// </summary>
    public enum EFFECT_ANIMATION
    {
        START = 0,
        END = 1,
        SELECT = 2, // 選んだ対象だけ (START と同じく渡した対象に出す)
    }
    
    /// <summary>
    /// One shared marker for where a card will be placed; ViewPutEffect moves it to the chosen slot
    /// each time it starts.
    /// </summary>
    EffectController.PlayEffectObject putPosEffect;
    /// <summary>
    /// Keyed by battle position (1, 2, 3, 11), one looping marker per slot per side, built once in
    /// Initialize.
    /// </summary>
    Dictionary<int, EffectController.PlayEffectObject> PlayerSPPosEffect;
    Dictionary<int, EffectController.PlayEffectObject> EnemySPPosEffect;

    /// <summary>
    /// NONE means no selection is running; SelectTarget only builds the overlay when the mode is
    /// NONE.
    /// </summary>
    SELECT_MODE selectMode;
    /// <summary>
    /// Cards currently carrying a UIPointerClickObject that reports back to this canvas.
    /// </summary>
    List<BattleMain.BattleCard> selectTargets;

    public enum SELECT_MODE
    {
        NONE = 0,   //　選択無し
        PUT_SKILL = 1,  // 出すときの選択
        SP_SKILL = 2,   // SP使用時の選択
    }


    /// <summary>
    /// Must be called before SetPlayer and before any effect view, since those use battleMain,
    /// battleVSEffect and the marker dictionaries created here.
    /// </summary>
    public void Initialize(BattleMain mainScript)
    {
        battleMain = mainScript;

        // エフェクト 設置系 //
        putPosEffect = EffectController.Instance.LoopEffect("effect800", Vector3.zero); // カードセットポジション
        PlayerSPPosEffect = new Dictionary<int, EffectController.PlayEffectObject>();    // プレイヤーSPスキル可能ポジション
        EnemySPPosEffect = new Dictionary<int, EffectController.PlayEffectObject>();    // 敵はINVISIBLE
        // These keys are the slot numbers GetBattlePositionTransform knows: three field slots plus
        // 11 for the job card; ViewSPEffects later indexes by battlePosition, so any other
        // position would not be found.
        int[] partsKeys = new int[] { 1, 2, 3, 11 }; // キー
        for (int i = 0; i < partsKeys.Length; i++)
        {
            EffectController.PlayEffectObject playEffect1 = EffectController.Instance.LoopEffect("effect801", Vector3.zero); // サポートスキル使用可能
            // Each marker is fixed at its slot's world position now and never moved again.
            playEffect1.SetPosition(GetBattlePositionTransform(true, partsKeys[i]).position);
            PlayerSPPosEffect.Add(partsKeys[i], playEffect1);

            EffectController.PlayEffectObject playEffect2 = EffectController.Instance.LoopEffect("effect801", Vector3.zero); // サポートスキル使用可能
            playEffect2.SetPosition(GetBattlePositionTransform(false, partsKeys[i]).position);
            EnemySPPosEffect.Add(partsKeys[i], playEffect2);
        }

        // BattleVSEffect
        GameObject instanceEffect = Instantiate(BattleVSEffectPrefab);
        // Passing false keeps the prefab's local layout under mainRect rather than its world
        // placement.
        instanceEffect.transform.SetParent(mainRect, false);
        battleVSEffect = instanceEffect.GetComponent<BattleVSEffect>();
    }

    // 背景セット
    public void SetBG(string bgName)
    {
        // The background is the Image on mainRect itself; its color is reset to white so the
        // sprite shows untinted.
        Image img = mainRect.GetComponent<Image>();
        img.color = Color.white;
        img.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", bgName);
    }

    // プレイヤーセット
    public void SetPlayer(BattleMain.BattlePlayer player)
    {
        // This side's job card gets battlePlayerEffect; the opponent's gets null.
        if (player.isThisSide)
        {
            GameObject instance = Instantiate(battleJobCardUI);
            instance.transform.SetParent(mainRect, false);
            instance.transform.position = player1Rect.position;
            // Taking the placeholder's sibling index puts the new card at the same draw order as
            // its placeholder.
            instance.transform.SetSiblingIndex(player1Rect.GetSiblingIndex());
            player1UI = instance.GetComponent<BattleJobCardUI>();
            player1UI.Initialize(battleMain, mainRect);
            player1UI.SetBattlePlayer(player, battlePlayerEffect);
            // Linking the object to the card lets later calls such as ViewCardDamage and
            // ViewAttack find it through the card.
            player.jobCard.battleCardObject = instance;
        }
        else
        {
            GameObject instance = Instantiate(battleJobCardUI);
            instance.transform.SetParent(mainRect, false);
            instance.transform.position = player2Rect.position;
            instance.transform.SetSiblingIndex(player2Rect.GetSiblingIndex());
            player2UI = instance.GetComponent<BattleJobCardUI>();
            player2UI.Initialize(battleMain, mainRect);
            player2UI.SetBattlePlayer(player, null);
            player.jobCard.battleCardObject = instance;
        }
        // Called for both players so the VS effect knows each side before ViewBattleVSEffect plays
        // it.
        battleVSEffect.SetPlayer(player);
    }

    // バトル開始演出
    public void ViewBattleVSEffect()
    {
        battleVSEffect.PlayVSEffect();
    }

    // ダメージ時エフェクト
    const int damageEffectCount = 3;  
    const float damageEffectSpeed = 0.05f;
    /// <summary>
    /// Shakes the whole field left and right; only negative values count as damage, so zero or
    /// positive returns at once.
    /// </summary>
    private void DamageEffect(int damage, float delay)
    {
        if(damage >= 0) { return; }

        // originPos is zero, so the shake ends by snapping mainRect back to local (0,0,0);
        // mainRect is expected to rest there.
        RectTransform damageUI = mainRect;
        Vector3 originPos = new Vector3();

        float damageRange = 0;
        // Damage of -9 or below swings 1% of the field width, anything else 0.5%; for a 1000-unit
        // wide field and -10 damage the first swing is 10 units.
        if(damage <= -9)
        {
            damageRange = damageUI.sizeDelta.x * 0.01f;
        }
        else if(damage <= -5)
        {
            damageRange = damageUI.sizeDelta.x * 0.005f;
        }
        else
        {
            damageRange = damageUI.sizeDelta.x * 0.005f;
        }

        GoTweenChain chain = new GoTweenChain();
        chain.appendDelay(delay);
        // Each pass swings left, shrinks the range by 0.8, swings right, then shrinks by 0.6; from
        // 10 the swings go -10, +8, -4.8, +3.84, -2.304, +1.843, then back to zero, seven 0.05 s
        // tweens or 0.35 s after the delay.
        for (int i = 0; i < damageEffectCount; i++)
        {
            var tween1 = new GoTween(damageUI, damageEffectSpeed, new GoTweenConfig().localPosition(new Vector3(originPos.x - damageRange, originPos.y, originPos.z)));
            chain.append(tween1);
            damageRange *= 0.8f;
            var tween2 = new GoTween(damageUI, damageEffectSpeed, new GoTweenConfig().localPosition(new Vector3(originPos.x + damageRange, originPos.y, originPos.z)));
            chain.append(tween2);
            damageRange *= 0.6f;
        }
        var tween3 = new GoTween(damageUI, damageEffectSpeed, new GoTweenConfig().localPosition(originPos));
        chain.append(tween3);
        chain.autoRemoveOnComplete = true;
        chain.timeScale = BattleWait.timeScale;
        chain.play();
    }

    // カード系 //
    public void ViewCardDamage(BattleMain.BattleCard card, float delay = 0)
    {
        // actValue is the signed change; a negative value shakes the field and shows the number at
        // the card's slot.
        DamageEffect(card.actValue, delay);
        RectTransform trans = GetBattlePositionTransform(card.isThisSide, card.battlePosition);
        battleMain.BattleUICanvas.ViewDamage(card.actValue, trans.position, delay);
        // Job cards also show the number on their own BattleJobCardUI.
        if (card.isPlayer)
        {
            card.battleCardObject.GetComponent<BattleJobCardUI>().ViewDamage(card.actValue, delay);
        }
    }

    // カードナンバー
    public void ViewCardNumber(BattleMain.BattleCard card, float delay = 0)
    {
        StartCoroutine(ViewCard2(card, delay));
    }

    /// <summary>
    /// Refreshes the displayed numbers on whichever UI the card uses: job card UI, field
    /// BattleCardUI when battlePosition is above zero, or BattleHandCardUI for a hand card that has
    /// an object.
    /// </summary>
    private IEnumerator ViewCard2(BattleMain.BattleCard card, float delay)
    {
        // With no delay the coroutine never yields, so the refresh finishes inside the
        // StartCoroutine call.
        if (delay > 0)
        {
            yield return new BattleWait(delay);
        }

        if (card.isPlayer)
        {
            if (card.isThisSide)
            {
                player1UI.ViewRefresh();
            }
            else
            {
                player2UI.ViewRefresh();
            }
        }
        else if (card.battlePosition > 0)
        {
            BattleCardUI script = card.battleCardObject.GetComponent<BattleCardUI>();
            if (script)
            {
                script.ViewBattleRefresh();
            }
        }
        else if(card.battleCardObject != null)
        {
            BattleHandCardUI script = card.battleCardObject.GetComponent<BattleHandCardUI>();
            if (script)
            {
                script.ViewBattleRefresh();
            }
        }
    }


    // BattleCardUI化
    private void ToBattleCardObject(BattleMain.BattleCard card, GameObject handCardObj)
    {
        handCardObj.transform.SetParent(mainRect, false);
        handCardObj.name = "BattleCard UI(Clone)";

        BattleCardUI script = handCardObj.GetComponent<BattleCardUI>();
        script.SetBattleCardStatus(card, handCardObj);

        script.CardImageUI.ViewBattleHandToField(card.isThisSide);
    }

    // CardのUI化
    private void SetBattleCardObject(BattleMain.BattleCard card, float delay = 0)
    {
        StartCoroutine(SetGameObject2(card, delay));
    }

    /// <summary>
    /// Builds a new field card object and snaps its local position, scale and rotation to the
    /// card's slot, then links it to the card.
    /// </summary>
    private IEnumerator SetGameObject2(BattleMain.BattleCard card, float delay)
    {
        // When delay is zero nothing yields, so card.battleCardObject is set before
        // SetBattleCardObject returns; ViewPutCard depends on this to read the object right away.
        if (delay > 0)
        {
            yield return new BattleWait(delay);
        }

        GameObject fObj = Instantiate(battleCardUI);
        fObj.transform.position = new Vector3(0, 0);
        fObj.transform.SetParent(mainRect, false);

        BattleCardUI script = fObj.GetComponent<BattleCardUI>();
        script.Initialize(battleMain);
        script.SetBattleCardStatus(card, null);
        card.battleCardObject = fObj;
        RectTransform rect = GetBattlePositionTransform(card.isThisSide, card.battlePosition);
        RectTransform objTrans = fObj.GetComponent<RectTransform>();
        objTrans.localPosition = rect.localPosition;
        objTrans.localScale = rect.localScale;
        objTrans.localRotation = rect.localRotation;
    }

    // 指定秒数まで待機し、エフェクトを再生する継続
    private IEnumerator PlayEffectCoroutine(string key, float delay, Vector3 pos)
    {
        yield return new BattleWait(delay);
        EffectController.Instance.PlayEffect(key, BattleWait.timeScale, 0, pos);
    }
    // 指定秒数まで待機し、SE再生する継続
    private IEnumerator PlaySECoroutine(string key, float delay)
    {
        yield return new BattleWait(delay);
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(key, 0);
    }

    // カードをセットしたときのエフェクト
    private void SetPutEffect(BattleMain.BattleCard card, float delay)
    {
        StartCoroutine(PlayEffectCoroutine("effect001", delay, card.battleCardObject.transform.position));
        StartCoroutine(PlaySECoroutine("se202", delay));
    }

    // カードを捨てたときのエフェクト
    private void SetDestroyEffect(BattleMain.BattleCard card)
    {
        EffectController.Instance.PlayEffect("effect003", BattleWait.timeScale, 0, card.battleCardObject.transform.position);
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se205");
    }

    // カードをセットしたときのエフェクト
    public void ViewPutEffect(EFFECT_ANIMATION animation, bool isThisSide = false, int battlePosition = 0)
    {
        EffectController.PlayEffectObject effect = putPosEffect;
        switch (animation)
        {
            case EFFECT_ANIMATION.END:
                effect.EndAnimation();
                break;

            case EFFECT_ANIMATION.START:
                if(effect != null)
                {
                    Vector3 pos = GetBattlePositionTransform(isThisSide, battlePosition).position;
                    effect.SetPosition(pos);
                    effect.StartAnimation();
                }
                break;
        }
    }

    // サポートスキル使用可能エフェクト
    public void ViewSPEffects(EFFECT_ANIMATION animation, List<BattleMain.BattleCard> targets = null)
    {
        switch (animation)
        {
            case EFFECT_ANIMATION.END:
                foreach(EffectController.PlayEffectObject effect in PlayerSPPosEffect.Values)
                {
                    effect.EndAnimation();
                }
                foreach (EffectController.PlayEffectObject effect in EnemySPPosEffect.Values)
                {
                    effect.EndAnimation();
                }
                break;

            case EFFECT_ANIMATION.START:
            case EFFECT_ANIMATION.SELECT:
                // Every marker starts in the stop list; each target's marker is moved to the start
                // list, so a slot not targeted is always stopped.
                List<EffectController.PlayEffectObject> effects = new List<EffectController.PlayEffectObject>();
                effects.AddRange(PlayerSPPosEffect.Values);
                effects.AddRange(EnemySPPosEffect.Values);

                List<EffectController.PlayEffectObject> enableEffects = new List<EffectController.PlayEffectObject>();
                // Each target's battlePosition must be one of the dictionary keys 1, 2, 3 or 11,
                // or the indexer throws.
                foreach (BattleMain.BattleCard target in targets)
                {
                    EffectController.PlayEffectObject effect;
                    if(target.isThisSide)
                    {
                        effect = PlayerSPPosEffect[target.battlePosition];
                    }
                    else
                    {
                        effect = EnemySPPosEffect[target.battlePosition];
                    }
                    enableEffects.Add(effect);
                    effects.Remove(effect);
                }
                // Stopping runs before starting so the target markers end up running.
                foreach (EffectController.PlayEffectObject effect in effects)
                {
                    effect.EndAnimation();
                }
                foreach (EffectController.PlayEffectObject effect in enableEffects)
                {
                    effect.StartAnimation();
                }
                break;
        }
    }

    // カードセット演出
    public float ViewPutCard(bool isSkip, BattleMain.BattlePlayer player, BattleMain.BattleCard card)
    {
        float animTime = 0;

        GameObject hObj = card.battleCardObject;
        // 初回にPutしたカードは、HandCardUI改めBattleCardUIに切り替える
        if (hObj == null)
        {
            // With no delay this builds the object at once, so SetPutEffect below can read its
            // position.
            SetBattleCardObject(card);
            if (!isSkip)
            {
                SetPutEffect(card, 0);
            }
            // Refreshes the owner's job card numbers and energy display because placing a card
            // changes them.
            this.ViewCardNumber(player.jobCard);
            battleMain.BattleHandCardsCanvas.ViewEnergyFloat(player);
            animTime = 0.6f;
        }
        else
        {
            RectTransform battleTrans = this.GetBattlePositionTransform(card.isThisSide, card.battlePosition);
            // Moving the hand card last among its siblings draws it above the others while it
            // flies.
            hObj.transform.SetAsLastSibling();

            BattleHandCardUI handCardScript = hObj.GetComponent<BattleHandCardUI>();
            handCardScript.PutStart();

            Transform imageTrans = handCardScript.CardImageTransform;
            CardImageUI cardImage = imageTrans.GetComponent<CardImageUI>();
            // Rebuilds the card image as a battle-hand image before the flight.
            cardImage.SetStatus(card.CardStatus, CARD_IMAGE_TYPE.BATTLE_HAND); // CardImageから生成されるように

            // Tweens still running on the hand card would fight the new ones over the same
            // transform, so they are destroyed first.
            List<GoTween> tweens = Go.tweensWithTarget(hObj.transform);
            if (tweens != null) { foreach (GoTween t in tweens) { t.destroy(); } }


            // BattleCardに切り替える
            GoTweenFlow flow = new GoTweenFlow();
            GoTweenFlow putTween2 = new GoTweenFlow();

            float tweenTime = 0.1f;
            float tween2Time = 0.1f;

            GoTweenConfig config = new GoTweenConfig();
            // Stage one keeps the card's current z and y rotation while moving to the slot's x and
            // y, and grows it to 1.5 times the slot scale.
            Vector3 pos = battleTrans.position; pos.z = hObj.transform.position.z;
            config.position(pos);
            Vector3 rot = battleTrans.rotation.eulerAngles; rot.y = hObj.transform.rotation.eulerAngles.y;
            config.rotation(Quaternion.Euler(rot));
            Vector3 scale = battleTrans.localScale;
            config.scale(scale * 1.5f);
            config.setEaseType(GoEaseType.QuadOut);
            var tween1 = new GoTween(hObj.transform, 0.4f, config);
            flow.insert(tweenTime, tween1);
            tweenTime += 0.4f;
            tween2Time += 0.2f;

            // Stage two settles the card onto the slot position at the slot scale.
            config = new GoTweenConfig();
            config.position(battleTrans.position);
            config.scale(battleTrans.localScale);
            config.setEaseType(GoEaseType.QuadIn);
            var tween3 = new GoTween(hObj.transform, 0.4f, config);
            putTween2.insert(tween2Time, tween3);
            tween2Time += 0.4f;


            Vector3 toPos = battleTrans.position; 
            Vector3 toRot = battleTrans.rotation.eulerAngles;
            config = new GoTweenConfig();
            GoTween tween;

            // The next four tweens rock the card: +10 degrees y and 0.15 closer in z, then -8
            // degrees x at 0.13, -5 degrees y at 0.1, then the exact slot position and rotation.
            Vector3 toRot2 = new Vector3(toRot.x, toRot.y, toRot.z);
            toRot2.y += 10.0f;
            config.rotation(Quaternion.Euler(toRot2));
            Vector3 toPos2 = new Vector3(toPos.x, toPos.y, toPos.z);
            toPos2.z -= 0.15f;
            config.position(toPos2);
            config.setEaseType(GoEaseType.QuadOut);
            tween = new GoTween(hObj.transform, 0.05f, config);
            putTween2.insert(tween2Time, tween);
            tween2Time += 0.05f;

            config = new GoTweenConfig();
            toRot2 = new Vector3(toRot.x, toRot.y, toRot.z);
            toRot2.x -= 8.0f;
            config.rotation(Quaternion.Euler(toRot2));
            toPos2 = new Vector3(toPos.x, toPos.y, toPos.z);
            toPos2.z -= 0.13f;
            config.position(toPos2);
            tween = new GoTween(hObj.transform, 0.15f, config);
            putTween2.insert(tween2Time, tween);
            tween2Time += 0.15f;

            config = new GoTweenConfig();
            toRot2 = new Vector3(toRot.x, toRot.y, toRot.z);
            toRot2.y -= 5.0f;
            config.rotation(Quaternion.Euler(toRot2));
            toPos2 = new Vector3(toPos.x, toPos.y, toPos.z);
            toPos2.z -= 0.1f;
            config.position(toPos2);
            tween = new GoTween(hObj.transform, 0.1f, config);
            putTween2.insert(tween2Time, tween);
            tween2Time += 0.1f;

            config = new GoTweenConfig();
            config.rotation(battleTrans.rotation.eulerAngles);
            config.position(battleTrans.position);
            config.setEaseType(GoEaseType.QuadIn);
            tween = new GoTween(hObj.transform, 0.15f, config);
            putTween2.insert(tween2Time, tween);
            tween2Time += 0.15f;

            // The completion handler is registered after play, which still works because the flow
            // only finishes after 0.5 s.
            flow.timeScale = BattleWait.timeScale;
            flow.play();
            flow.autoRemoveOnComplete = true;
            flow.setOnCompleteHandler((action1) =>
            {
                if (!isSkip)
                {
                    // tween2Time is read when the handler runs, so it is the final 1.15 s; 1.15 -
                    // 0.45 = 0.7 s into stage two, when the drop onto the slot ends and the
                    // rocking starts.
                    SetPutEffect(card, tween2Time - 0.45f); // 場にセット
                }
                // Conversion happens between the two stages, so stage two moves the object as a
                // field card.
                this.ToBattleCardObject(card, hObj);

                putTween2.timeScale = BattleWait.timeScale;
                putTween2.play();
                putTween2.autoRemoveOnComplete = true;
                putTween2.setOnCompleteHandler((action2) =>
                {
                    // Numbers and energy refresh only after the card has landed.
                    this.ViewCardNumber(player.jobCard);
                    battleMain.BattleHandCardsCanvas.ViewEnergyFloat(player);
                });
            });
            // Stage one ends at 0.1 + 0.4 = 0.5 s and stage two at 1.15 s, so the caller waits
            // 1.65 s, a bit longer than the two stages played back to back.
            animTime = tweenTime + tween2Time;
        }
        return animTime;
    }

    // デッキダメージ演出
    public float ViewDeckDamage(bool isSkip, BattleMain.BattlePlayer damagePlayer)
    {
        // Deck damage is shown on the player's job card: shake and number now, effect at 0.5 s,
        // sound at 0.6 s, with 0.8 s returned.
        BattleMain.BattleCard pCard = damagePlayer.jobCard;
        this.ViewCardDamage(pCard);
        this.ViewCardNumber(pCard);
        Vector3 defPos = GetBattlePositionTransform(pCard.isThisSide, pCard.battlePosition).position;
        StartCoroutine(PlayEffectCoroutine("effect047", 0.5f, defPos));
        StartCoroutine(PlaySECoroutine("se238", 0.6f));

        float animTime = 0.8f;
        return animTime;
    }



    // 攻撃モーション
    public float ViewAttack(bool isSkip, BattleMain.BattleCard atkCard, BattleMain.BattleCard defCard)
    {
        // When skipping, only the numbers refresh and the same 0.8 s is returned.
        if (isSkip)
        {
            this.ViewCardNumber(defCard);
            this.ViewCardNumber(atkCard);
            float animTime0 = 0.8f;
            return animTime0;
        }
        var atkCardTransform = atkCard.battleCardObject.transform;
        var defObjTrans = defCard.battleCardObject.transform;

        Vector3 atkPos = GetBattlePositionTransform(atkCard.isThisSide, atkCard.battlePosition).position;
        Vector3 defPos = GetBattlePositionTransform(defCard.isThisSide, defCard.battlePosition).position;

        RectTransform handCardsRect = battleMain.BattleHandCardsCanvas.MainRect;
        // Reparenting to the hand cards canvas keeps the attacker's world position and draws it
        // above this field; the completion handler puts it back under mainRect.
        atkCardTransform.SetParent(handCardsRect); 

        if (defCard.isPlayer)
        {
            StartCoroutine(PlayEffectCoroutine("effect045", 0.5f, defObjTrans.position));  // 攻撃時エフェクト
        }
        else
        {
            StartCoroutine(PlayEffectCoroutine("effect031", 0.5f, defObjTrans.position));  // 攻撃時エフェクト
        }
        StartCoroutine(PlaySECoroutine("se206", 0.6f));

        // Defender numbers change at 0.5 s, when the hit lands; attacker numbers change at 0.7 s,
        // as it returns.
        ViewCardDamage(defCard, 0.5f);
        this.ViewCardNumber(defCard, 0.5f);
        ViewCardDamage(atkCard, 0.7f);
        this.ViewCardNumber(atkCard, 0.7f);

        // The lunge stops 30% short of the defender along y, and a non-player defender is pushed
        // 10% of the gap beyond its slot; with attacker y 0 and defender y 10 the lunge ends at y
        // 7 and the push at y 11.
        Vector3 atkAdvPos = new Vector3(atkPos.x, atkPos.y, atkPos.z -1.0f);
        Vector3 damageAdvPos = defPos;
        Vector3 damageAfterPos = defPos;
        damageAdvPos.y -= (defPos.y - atkPos.y) * 0.3f;
        damageAfterPos.y += (defPos.y - atkPos.y) * 0.1f;
        // A player defender is not pushed, and the lunge keeps the attacker's own x.
        if (defCard.isPlayer)
        {
            damageAdvPos.x = atkPos.x;
            damageAfterPos = defPos;
        }

        // Timeline: attacker steps forward 0 to 0.2 s, lunges 0.3 to 0.5 s, returns 0.5 to 0.7 s;
        // defender is pushed 0.4 to 0.5 s and returns 0.5 to 0.7 s, all inside the returned 0.8 s.
        float t1 = 0;
        var atkAdv = new GoTween(atkCardTransform, 0.2f, new GoTweenConfig().position(atkAdvPos).setEaseType(GoEaseType.QuadIn));
        float t2 = 0.3f;
        var atkTween = new GoTween(atkCardTransform, 0.2f, new GoTweenConfig().position(damageAdvPos).setEaseType(GoEaseType.QuadIn));
        float t3 = 0.5f;
        var atkBackTween = new GoTween(atkCardTransform, 0.2f, new GoTweenConfig().position(atkPos).setEaseType(GoEaseType.QuadInOut));
        float t4 = 0.4f;
        var damageTween2 = new GoTween(defObjTrans, 0.1f, new GoTweenConfig().position(damageAfterPos).setEaseType(GoEaseType.QuadOut));
        float t5 = 0.5f;
        var damageBackTween = new GoTween(defObjTrans, 0.2f, new GoTweenConfig().position(defPos).setEaseType(GoEaseType.QuadInOut));

        GoTweenFlow flow = new GoTweenFlow();
        flow.insert(t1, atkAdv).insert(t2, atkTween).insert(t3, atkBackTween);
        flow.insert(t4, damageTween2).insert(t5, damageBackTween);
        flow.autoRemoveOnComplete = true;
        flow.setOnCompleteHandler((action) =>
        {
            atkCardTransform.SetParent(mainRect);
        });
        flow.timeScale = BattleWait.timeScale;
        flow.play();

        float animTime = 0.8f;
        return animTime;
    }

    // 技演出
    IEnumerator geAllSkillEffectCoroutine(BattleMain.BattleCard useCard, Skill useSkill, float startTime, List<Vector3> targetPosList)
    {
        yield return new BattleWait(startTime);
        var speed = BattleWait.timeScale;
        Vector3 usePos = GetBattlePositionTransform(useCard.isThisSide, useCard.battlePosition).position;
        Vector3 allPos = mainRect.position;
        SKILL_GE_TYPE geType = useSkill.geType;
        // A travelling effect's flight time matches its own effect length.
        float time = EffectController.Instance.EffectTime(useSkill.geAll);

        if (geType == SKILL_GE_TYPE.ROTATION)
        {
            var effect = EffectController.Instance.PlayEffect(useSkill.geAll, speed, 0, allPos);
            // The opponent's effect is turned 180 degrees so it runs from their side.
            if (!useCard.isThisSide)
            {
                effect.transform.localRotation = Quaternion.Euler(0, 0, 180);
            }
        }
        else if(geType == SKILL_GE_TYPE.TARGET_LINEAR)
        {
            foreach (Vector3 targetPos in targetPosList)
            {
                var effect = EffectController.Instance.PlayEffect(useSkill.geAll, speed, 0, usePos);
                // Atan2 gives the angle from the x axis; subtracting 90 turns the effect's up
                // direction toward the target.
                float angle = Mathf.Atan2(targetPos.y - usePos.y, targetPos.x - usePos.x) * 180 / Mathf.PI - 90;
                effect.transform.localRotation = Quaternion.Euler(0, 0, angle);
                GoTween tween = new GoTween(effect.transform, time, new GoTweenConfig().position(targetPos));
                tween.timeScale = BattleWait.timeScale;
                Go.addTween(tween);
            }
        }
        else if(geType == SKILL_GE_TYPE.TARGET_CURVE)
        {
            foreach (Vector3 targetPos in targetPosList)
            {
                var effect = EffectController.Instance.PlayEffect(useSkill.geAll, speed, 0, usePos);
                // The curve passes through a control point at the midpoint pushed sideways by half
                // the vector, turned +90 degrees for a target nearly level and to the right, else
                // -90; for vec (4,0) the control point is usePos + (2,2), for vec (0,4) it is
                // usePos + (2,2) too.
                Vector3 vec = targetPos - usePos;
                Vector3 vecp;

                if (Mathf.Abs(vec.y) < 1.0f && vec.x > 0)
                {
                    vecp = Quaternion.Euler(0, 0, 90) * vec;
                }
                else
                {
                    vecp = Quaternion.Euler(0, 0, -90) * vec;
                }
                Vector3 posP = usePos + (vec * 0.5f) + (vecp * 0.5f);

                var vectors = new Vector3[] { usePos, posP, targetPos };
                var path = new GoSpline(vectors);
                GoTween tween = new GoTween(effect.transform, time, new GoTweenConfig().positionPath(path));
                tween.timeScale = BattleWait.timeScale;
                Go.addTween(tween);
            }
        }
        else
        {
            EffectController.Instance.PlayEffect(useSkill.geAll, speed, 0, allPos);
        }
    }


    /*
     * 技使用演出
     */
    public float ViewSkill(bool isSkip, BattleMain.BattleCard useCard, Skill useSkill, List<BattleMain.BattleCard> targetCards)
    {
        float animTime = 0;
        SKILL_GE_TYPE geType = useSkill.geType;

        Action<string, float> ProcessSound = delegate (string sekey, float delay) 
        {                                           
            if (sekey != "0" && !isSkip)     
            {                                       
                StartCoroutine(PlaySECoroutine(sekey, delay));  
            }
        };

        Action<string, float, Vector3> ProcessEffect = delegate (string gekey, float delay, Vector3 pos)
        {                                                       
            if (gekey != "0" && !isSkip)             
            {                                                   
                StartCoroutine(PlayEffectCoroutine(gekey, delay, pos));  
            }
        };

        // Under SAME_ORDER every stage starts at time 0; otherwise each starts when the previous
        // one ends.
        Func<float> StageStartTime = delegate ()
        {
            if (geType == SKILL_GE_TYPE.SAME_ORDER) { return 0; }
            return animTime;
        };

        // SAME_ORDER keeps the longest stage length; other types add each stage's length to the
        // total.
        Func<float, float> TimeChenge = delegate (float _time)
        {
            if (geType == SKILL_GE_TYPE.SAME_ORDER)
            {
                if (animTime < _time) { return animTime = _time; }
                else { return animTime; }
            }
            else { return animTime + _time; }
        };

        Vector3 usePos = GetBattlePositionTransform(useCard.isThisSide, useCard.battlePosition).position;
        List<Vector3> targetPosList = new List<Vector3>();
        foreach (BattleMain.BattleCard targetCard in targetCards)
        {
            var targetPosTransform = GetBattlePositionTransform(targetCard.isThisSide, targetCard.battlePosition);
            targetPosList.Add(targetPosTransform.position);
        }
        // Example with stage lengths 1.0, 2.0 and 0.6 s: in order, geTar1 counts half (0.5), geAll
        // ends at 2.5, geTar2 at 3.1; with SAME_ORDER all start at 0 and the total is max(0.5,
        // 2.0, 0.6) = 2.0.
        if (useSkill.geTar1 != "0")
        {
            float tar1Time = StageStartTime();
            float geTar1TimeVal = EffectController.Instance.EffectTime(useSkill.geTar1);
            ProcessEffect(useSkill.geTar1, tar1Time, usePos);
            ProcessSound(useSkill.seTar1, tar1Time);
            animTime = TimeChenge(geTar1TimeVal * 0.5f);
        }
        if (useSkill.geAll != "0")
        {
            float effectVal = StageStartTime();
            float geAllTimeVal = EffectController.Instance.EffectTime(useSkill.geAll);
            // The whole-field coroutine is started only when not skipping, yet its length is still
            // added below.
            if (!isSkip) { StartCoroutine(geAllSkillEffectCoroutine(useCard, useSkill, effectVal, targetPosList)); }
            ProcessSound(useSkill.seAll, effectVal);
            animTime = TimeChenge(geAllTimeVal);
        }
        switch (useSkill.effect)
        {
            // Summon effects create each target's field object once the earlier stages have
            // played.
            case SKILL_EFFECT.SUMMON:
            case SKILL_EFFECT.SUMMON_ADD:
            case SKILL_EFFECT.SUMMON_DECK_R1COST_ADD:
            case SKILL_EFFECT.SUMMON_R1COST_ADD:
                // 中央戻し
                foreach (BattleMain.BattleCard targetCard in targetCards)
                {
                    this.SetBattleCardObject(targetCard, animTime);
                }
                break;

            default:
                break;
        }
        // ダメージ
        if (useSkill.geTar2 != "0")
        {
            float tar2Time = StageStartTime();
            float geTar2TimeVal = EffectController.Instance.EffectTime(useSkill.geTar2);
            foreach (Vector3 targetPosData in targetPosList)
            {
                ProcessEffect(useSkill.geTar2, tar2Time, targetPosData);
            }
            ProcessSound(useSkill.seTar2, tar2Time);
            animTime = TimeChenge(geTar2TimeVal);
        }
        // Damage and number updates for every target fire at the final animTime, after all stages.
        foreach (BattleMain.BattleCard targetCard in targetCards)
        {
            if (targetCard.actValue != 0)
            {
                // ダメージ演出

                ViewCardDamage(targetCard, animTime);
            }

            // 後処理（カードナンバー更新処理）
            this.ViewCardNumber(targetCard, animTime);
        }
        return animTime;
    }

    // サポート技演出
    public float ViewSPAttack(bool isSkip, BattleMain.BattlePlayer usePlayer, SPAttack useSP)
    {
        // Only refreshes the user's job card numbers and returns a fixed 1.0 s.
        float animTime = 0;

        this.ViewCardNumber(usePlayer.jobCard);

        animTime += 1.0f;
        return animTime;
    }

    // カード位置移動
    public void MoveCard(BattleMain.BattleCard fieldCard, float delay = 0)
    {
        RectTransform trans = GetBattlePositionTransform(fieldCard.isThisSide, fieldCard.battlePosition);

        GoTweenConfig config = new GoTweenConfig()
           .localPosition(trans.localPosition)
           .setEaseType(GoEaseType.QuadInOut);
        RectTransform objTrans = fieldCard.battleCardObject.GetComponent<RectTransform>();
        GoTween tween = new GoTween(objTrans, 0.2f, config);
        GoTweenChain delayTween = new GoTweenChain();
        delayTween.appendDelay(delay).append(tween);
        delayTween.autoRemoveOnComplete = true;
        delayTween.timeScale = BattleWait.timeScale;
        delayTween.play();
    }


    // 全カード位置修正（毎ターンバグ防止）
    public void MoveCards(bool isThisSide, List<BattleMain.BattleCard> fieldCards)
    {
        foreach (BattleMain.BattleCard fieldCard in fieldCards)
        {
            this.MoveCard(fieldCard);
        }
    }


    /// <summary>
    /// Maps side and slot to a placeholder rect; slots 1 to 3 are field cards, and 11 or any other
    /// value falls to the job card rect, so a hand card with position 0 resolves to the player's
    /// rect.
    /// </summary>
    public RectTransform GetBattlePositionTransform(bool isThisSide, int battlePosition)
    {
        RectTransform trans;

        if (isThisSide)
        {
            switch (battlePosition)
            {
                case 1:
                    trans = card1Rect;
                    break;
                case 2:
                    trans = card2Rect;
                    break;
                case 3:
                    trans = card3Rect;
                    break;
                case 11:
                default:
                    trans = player1Rect;
                    break;
            }
        }
        else
        {
            switch (battlePosition)
            {
                case 1:
                    trans = card4Rect;
                    break;
                case 2:
                    trans = card5Rect;
                    break;
                case 3:
                    trans = card6Rect;
                    break;
                case 11:
                default:
                    trans = player2Rect;
                    break;
            }
        }
        return trans;
    }

    // 場からトラッシュ見出し
    public float ViewMoveTrash(bool isSkip, BattleMain.BattleCard fieldCard)
    {
        StartCoroutine(MoveTrashCoroutine(isSkip, fieldCard));
        return 0.8f;
    }

    private IEnumerator MoveTrashCoroutine(bool isSkip, BattleMain.BattleCard fieldCard)
    {
        yield return new BattleWait(0.7f);

        if (!isSkip)
        {
            SetDestroyEffect(fieldCard);
        }

        // ToTrash runs only if the object has a BattleCardUI.
        BattleCardUI script = fieldCard.battleCardObject.GetComponent<BattleCardUI>();
        if (script)
        {
            script.ToTrash();
        }
        // The object is deactivated at once because Destroy only takes effect at the end of the
        // frame; clearing the reference lets later checks see that the card has no object.
        fieldCard.battleCardObject.SetActive(false);
        Destroy(fieldCard.battleCardObject);
        fieldCard.battleCardObject = null;
    }

    // ターン開始演出
    public void ViewTurnStart(BattleMain.BattlePlayer player)
    {
        battleMain.BattleHandCardsCanvas.ViewEnergyFloat(player);
    }

    // カードの速度状態表示
    public void ViewCardsSpeed(bool isSkip, List<BattleMain.BattleCard> fieldCards)
    {
        // Cards with no object, or an object with no BattleCardUI, are skipped.
        foreach (BattleMain.BattleCard fieldCard in fieldCards)
        {
            if (fieldCard.battleCardObject != null)
            {
                BattleCardUI cardUI = fieldCard.battleCardObject.GetComponent<BattleCardUI>();
                if (cardUI != null)
                {
                    cardUI.CardImageUI.ViewActSpeed(fieldCard, isSkip);
                }
            }
        }
    }

    // 対象選択 モード開始
    public void SelectTarget(SELECT_MODE mode, List<BattleMain.BattleCard> targets)
    {
        if(selectMode == SELECT_MODE.NONE)
        {
            fillImage = Instantiate(blackImage);
            fillImage.transform.position = new Vector3(0, 0);
            fillImage.transform.SetParent(mainRect, false);
            // The overlay takes battlePlayerEffect's index, so it draws just beneath that effect
            // and everything after it.
            fillImage.transform.SetSiblingIndex(battlePlayerEffect.transform.GetSiblingIndex());
            fillImage.AddComponent(typeof(UIPointerClickObject));
            // Clicks on the overlay itself arrive at IClickObject with a GameObject no target
            // owns.
            fillImage.GetComponent<UIPointerClickObject>().pointerClick = this;
        }
        else
        {
            // 選択対象のカード削除
            foreach(BattleMain.BattleCard targetCard in selectTargets)
            {
                if(targetCard.battleCardObject != null)
                {
                    UIPointerClickObject[] clickObj = targetCard.battleCardObject.GetComponents<UIPointerClickObject>();
                    foreach (UIPointerClickObject obj in clickObj)
                    {
                        Destroy(obj);
                    }
                }
            }
        }
        selectMode = mode;
        selectTargets = targets;
        foreach (BattleMain.BattleCard targetCard in selectTargets)
        {
            if (targetCard.battleCardObject != null)
            {
                // Targets with no object cannot be clicked.
                UIPointerClickObject instance = (UIPointerClickObject)targetCard.battleCardObject.AddComponent(typeof(UIPointerClickObject));
                instance.pointerClick = this;
            }
        }
    }

    // 対象受取クリック
    public void IClickObject(GameObject obj)
    {
        bool isSelectCard = false;
        BattleMain.BattleCard target = null;
        foreach (BattleMain.BattleCard targetCard in selectTargets)
        {
            // The loop goes on after a match because every target's click handlers must be
            // removed.
            if (targetCard.battleCardObject == obj)
            {
                target = targetCard;
                isSelectCard = true;
            }
            if (targetCard.battleCardObject != null)
            {
                UIPointerClickObject[] clickObjs = targetCard.battleCardObject.GetComponents<UIPointerClickObject>();
                foreach (UIPointerClickObject clickObj in clickObjs)
                {
                    Destroy(clickObj);
                }
            }
        }
        // BattleMain is told the result before the overlay is destroyed and the mode is reset to
        // NONE.
        battleMain.IActionSelect(selectMode, isSelectCard, target);
        Destroy(fillImage);
        selectMode = SELECT_MODE.NONE;
        selectTargets = null;
    }
}
