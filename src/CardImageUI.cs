/*
 * Draws one card in several layouts (full card, battle-field token, detail and collection views)
 * by toggling two parallel sets of child objects and pointing a group of current-view references
 * at the set in use. SetStatus stores a CardStatus and its image name, then calls SetType. SetType
 * swaps the layout, carries the attack and HP values over to the newly chosen number widgets,
 * reloads the sprite and refills the skill icons. Battle code then drives the same object through
 * ViewBattleHandToField, ViewBattleRefresh, ViewBattleFieldPop and ViewActSpeed, which animate
 * with Go tweens scaled by BattleWait.timeScale. Methods that read the current-view references
 * expect SetType to have run at least once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class CardImageUI : MonoBehaviour {
    /// <summary>
    /// Initial layout value set in the Inspector; each completed SetType call overwrites it.
    /// </summary>
    [SerializeField] private CARD_IMAGE_TYPE _type;

    [Header("カードイメージ GameObject")]
    [Tooltip("カード全体")]
    [SerializeField] GameObject cardImageObject1;
    [Tooltip("バトル用")]
    [SerializeField] GameObject cardImageObject2;

    [Tooltip("カード全体")]
    [Header("操作可能表示 Image")]
    [SerializeField] Image activeImage1;
    [Tooltip("バトル用")]
    [SerializeField] Image activeImage2;

    [Tooltip("コスト カード全体")]
    [Header("数値表示 NumberUI")]
    [SerializeField] NumberUI costNumber;

    [Tooltip("攻撃 カード全体")]
    [SerializeField] NumberUI atkNumber1;
    [Tooltip("攻撃 バトル用")]
    [SerializeField] NumberUI atkNumber2;

    [Tooltip("HP カード全体")]
    [SerializeField] NumberUI defNumber1;
    [Tooltip("HP バトル用")]
    [SerializeField] NumberUI defNumber2;

    [Header("行動値 Rect")]
    [SerializeField] GameObject actSpeedObject;
    [SerializeField] RectTransform actSpeedMaskRect;
    [SerializeField] RectTransform actSpeedBarRect;

    [Header("スキルアイコン Image配列")]
    [Tooltip("カード全体")]
    [SerializeField] GameObject[] skillIconObjects1;
    [Tooltip("バトル用")]
    [SerializeField] GameObject[] skillIconObjects2;

    [Header("影生成用オブジェクト GameObject")]
    [Tooltip("カード全体")]
    [SerializeField] GameObject shadowObject1;
    [Tooltip("バトル用")]
    [SerializeField] GameObject shadowObject2;
    [Tooltip("裏面")]
    [SerializeField] GameObject shadowObject3;

    [Header("スキルアイコン Sprite")]
    [SerializeField] Sprite[] SkillIconSprites;


    private CardStatus _cardStatus;
    /// <summary>
    /// Assigning Type goes through SetType, so it re-lays out the whole card rather than only
    /// storing the value.
    /// </summary>
    public CARD_IMAGE_TYPE Type {
        get {
            return _type;
        }
        set {
            SetType (value);
        }
    }
    /// <summary>
    /// Setting this calls SetStatus with the DEFAULT layout, so it also moves the card out of any
    /// battle layout.
    /// </summary>
    public CardStatus cardStatus {
        get {
            return _cardStatus;
        }
        set {
            SetStatus (value);
        }
    }

    /// <summary>
    /// Created only when SetStatus is given BATTLE_HAND, as a new material from the
    /// Custom/UICardShader shader placed on the full-card image; other calls leave the previous
    /// value in place.
    /// </summary>
    private Material _cardImageMaterial;
    /// <summary>
    /// Resolves through cardImageObject, so it returns the full-card or battle image depending on
    /// the last SetType, and has no object to read before the first one.
    /// </summary>
    public Image cardImage {
        get {
            return cardImageObject.GetComponent<Image>();
        }
    }
    public Material cardImageMaterial {
        get {
            return _cardImageMaterial;
        }
    }
    /// <summary>
    /// Copied from CardStatus.mainImageName; SetImage skips loading when it is null or a single
    /// character.
    /// </summary>
    private string cardImageName;

    //行動力
    private float actSpeedWsize;


    /// <summary>
    /// Current-view references: SetType points these at either the full-card (…1) or the battle
    /// (…2) objects, and most other methods read these instead of the numbered fields.
    /// </summary>
    private GameObject cardImageObject;
    private Image activeImage;
    private NumberUI atkNumber;
    private NumberUI defNumber;
    private GameObject[] skillIconObjects;

    /// <summary>
    /// The status is stored first, so a null status still clears _cardStatus, then the method
    /// returns without touching the view. For a non-null status the layout switch comes before the
    /// numbers are written, so cost, attack and HP land on the widgets of the new layout.
    /// </summary>
    public void SetStatus(CardStatus status, CARD_IMAGE_TYPE imageType = CARD_IMAGE_TYPE.DEFAULT) {
        _cardStatus = status;
        if (status == null) {
            return;
        }

        cardImageName = status.mainImageName;
        // Each BATTLE_HAND call gives the full-card image its own new material from the custom
        // shader and exposes it through cardImageMaterial; other layouts keep the existing
        // material.
        if (imageType == CARD_IMAGE_TYPE.BATTLE_HAND) { 
            cardImageObject1.GetComponent<Image>().material = new Material(Shader.Find("Custom/UICardShader"));
            _cardImageMaterial = cardImageObject1.GetComponent<Image>().material;
        }

        Type = imageType;
        // costNumber is shared by every layout, while atkNumber and defNumber were just redirected
        // by SetType.
        costNumber.Number = status.cost;
        atkNumber.Number = status.atk;
        defNumber.Number = status.def;
    }

    /// <summary>
    /// Switches the visible layout. It hides the active frame, records the values shown by the
    /// outgoing attack and HP widgets, and toggles each child set for the chosen type. It then
    /// re-points the current-view references, restores the frame and the values on the new widgets,
    /// reloads the sprite and icons, and clears the action-speed bar.
    /// </summary>
    public void SetType(CARD_IMAGE_TYPE type) {
        // Returns before any change when the attack widget is unassigned, leaving _type as it was.
        if(atkNumber1 == null) {
            return;
        }

        // Read before the switch because activeImage is about to be replaced; the saved flag is
        // applied to the new frame afterwards.
        bool beforeActive = ViewActive;
        //表示を切り替える前に非アクティブにして数値アニメーションをリセット
        ViewActive = false;

        // On the first call the current references are still null, so the full-card widgets are
        // used as the source of the values to carry over.
        if(atkNumber == null) atkNumber = atkNumber1;
        int atkNum = atkNumber.Number;
        if(defNumber == null) defNumber = defNumber1;
        int defNum = defNumber.Number;

        // Assigned before the switch so SetSkillIcon, called afterwards, sees the new type.
        _type = type;
        switch (_type) {
            case CARD_IMAGE_TYPE.BATTLE_FIELD:
                cardImageObject1.SetActive (false);
                cardImageObject2.SetActive(true);

                atkNumber1.gameObject.SetActive(false);
                atkNumber2.gameObject.SetActive(true);
                defNumber1.gameObject.SetActive(false);
                defNumber2.gameObject.SetActive(true);

                costNumber.gameObject.SetActive(false);

                actSpeedObject.SetActive (true);
                // The bar width captured here is the full travel distance viewActSpeed uses for
                // the mask and bar.
                actSpeedWsize = actSpeedBarRect.sizeDelta.x;

                foreach(GameObject skillIconObj in skillIconObjects1) {
                    skillIconObj.SetActive(false);
                }
                foreach(GameObject skillIconObj in skillIconObjects2) {
                    skillIconObj.SetActive(true);
                }

                shadowObject1.SetActive(false);
                shadowObject2.SetActive(true);

                cardImageObject = cardImageObject2;
                activeImage = activeImage2;
                atkNumber = atkNumber2;
                defNumber = defNumber2;
                skillIconObjects = skillIconObjects2;
                break;
            // Same as the default layout except shadowObject1 is shown.
            case CARD_IMAGE_TYPE.BATTLE_HAND:
                cardImageObject1.SetActive (true);
                cardImageObject2.SetActive(false);

                atkNumber1.gameObject.SetActive(true);
                atkNumber2.gameObject.SetActive(false);
                defNumber1.gameObject.SetActive(true);
                defNumber2.gameObject.SetActive(false);

                costNumber.gameObject.SetActive(true);

                actSpeedObject.SetActive (false);

                foreach(GameObject skillIconObj in skillIconObjects1) {
                    skillIconObj.SetActive(true);
                }
                foreach(GameObject skillIconObj in skillIconObjects2) {
                    skillIconObj.SetActive(false);
                }

                if(shadowObject1 != null) {
                    shadowObject1.SetActive(true);
                }
                if(shadowObject2 != null) {
                    shadowObject2.SetActive(false);
                }

                cardImageObject = cardImageObject1;
                activeImage = activeImage1;
                atkNumber = atkNumber1;
                defNumber = defNumber1;
                skillIconObjects = skillIconObjects1;
                break;
            // Hides every number and icon but still points the current references at the full-card
            // set, so the carried-over values are written to hidden widgets.
            case CARD_IMAGE_TYPE.DETAIL:
                cardImageObject1.SetActive (true);
                cardImageObject2.SetActive(false);

                atkNumber1.gameObject.SetActive (false);
                atkNumber2.gameObject.SetActive (false);
                defNumber1.gameObject.SetActive (false);
                defNumber2.gameObject.SetActive (false);

                costNumber.gameObject.SetActive(false);

                actSpeedObject.SetActive (false);

                foreach(GameObject skillIconObj in skillIconObjects1) {
                    skillIconObj.SetActive(false);
                }
                foreach(GameObject skillIconObj in skillIconObjects2) {
                    skillIconObj.SetActive(false);
                }
                if(shadowObject1 != null) {
                    shadowObject1.SetActive(false);
                }
                if(shadowObject2 != null) {
                    shadowObject2.SetActive(false);
                }

                cardImageObject = cardImageObject1;
                activeImage = activeImage1;
                atkNumber = atkNumber1;
                defNumber = defNumber1;
                skillIconObjects = skillIconObjects1;
                break;
            // Same as the default layout except the full-card skill icons stay hidden.
            case CARD_IMAGE_TYPE.COLLECTION:
                cardImageObject1.SetActive (true);
                cardImageObject2.SetActive(false);

                atkNumber1.gameObject.SetActive(true);
                atkNumber2.gameObject.SetActive(false);
                defNumber1.gameObject.SetActive(true);
                defNumber2.gameObject.SetActive(false);

                costNumber.gameObject.SetActive(true);

                actSpeedObject.SetActive (false);

                foreach(GameObject skillIconObj in skillIconObjects1) {
                    skillIconObj.SetActive(false);
                }
                foreach(GameObject skillIconObj in skillIconObjects2) {
                    skillIconObj.SetActive(false);
                }
                if(shadowObject1 != null) {
                    shadowObject1.SetActive(false);
                }
                if(shadowObject2 != null) {
                    shadowObject2.SetActive(false);
                }

                cardImageObject = cardImageObject1;
                activeImage = activeImage1;
                atkNumber = atkNumber1;
                defNumber = defNumber1;
                skillIconObjects = skillIconObjects1;
                break;
            // Any other type, DEFAULT included, shows the full card with cost, attack, HP and
            // skill icons.
            default:
                cardImageObject1.SetActive (true);
                cardImageObject2.SetActive(false);

                atkNumber1.gameObject.SetActive(true);
                atkNumber2.gameObject.SetActive(false);
                defNumber1.gameObject.SetActive(true);
                defNumber2.gameObject.SetActive(false);

                costNumber.gameObject.SetActive(true);

                actSpeedObject.SetActive (false);

                foreach(GameObject skillIconObj in skillIconObjects1) {
                    skillIconObj.SetActive(true);
                }
                foreach(GameObject skillIconObj in skillIconObjects2) {
                    skillIconObj.SetActive(false);
                }
                if(shadowObject1 != null) {
                    shadowObject1.SetActive(false);
                }
                if(shadowObject2 != null) {
                    shadowObject2.SetActive(false);
                }

                cardImageObject = cardImageObject1;
                activeImage = activeImage1;
                atkNumber = atkNumber1;
                defNumber = defNumber1;
                skillIconObjects = skillIconObjects1;
                break;
        }

        //表示を切り替えた後にActive状態を更新
        ViewActive = beforeActive;

        //数値更新
        atkNumber.Number = atkNum;
        defNumber.Number = defNum;

        // SetImage and SetSkillIcon must come after the switch because they read cardImageObject
        // and skillIconObjects, which the switch has just reassigned.
        SetImage(_type);
        SetSkillIcon();

        //行動アニメーションリセット
        viewActSpeed(0, 0);
    }

    /// <summary>
    /// Shows or hides the active frame of the current layout by enabling its Image. Before the
    /// first SetType there is no frame, so it reads false and ignores writes.
    /// </summary>
    public bool ViewActive {
        get {
            if(activeImage == null) {
                return false;
            }
            return activeImage.enabled;
        }
        set {
            if(activeImage == null) {
                return;
            }
            activeImage.enabled = value;
        }
    }

    /// <summary>
    /// Loads the sprite from the "card" asset bundle. The battle layout asks for the same name with
    /// a "u" prefix, e.g. "card_a0000" becomes "ucard_a0000".
    /// </summary>
    private void SetImage(CARD_IMAGE_TYPE t) {
        // Names of length 0 or 1 count as unset and leave the current sprite untouched.
        if(cardImageName == null || cardImageName.Length <= 1) {
            return;
        }
        switch(t) {
            case CARD_IMAGE_TYPE.BATTLE_FIELD:
                cardImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("card", "u" + cardImageName);
                break;
            default:
                cardImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("card", cardImageName);
                break;
        }
    }

    /// <summary>
    /// Fills the current icon slots in order with sprites for the card's skills. It then hides the
    /// remaining slots by making their image fully transparent, without deactivating them, so the
    /// slot objects stay as SetType left them. E.g. skills with icons 3 and 0 and four slots: slot
    /// 0 gets SkillIconSprites[2] and slots 1 to 3 are cleared.
    /// </summary>
    private void SetSkillIcon() {
        int i = 0;
        int num = skillIconObjects.Length;
        if(_cardStatus != null) {
            //スキルリストからアイコン番号を取得
            foreach(Skill skill in _cardStatus.skillList) {
                //バトル中非表示はスキップ
                if(_type == CARD_IMAGE_TYPE.BATTLE_FIELD && (skill.trigger == SKILL_TRIGGER.PUT || skill.trigger == SKILL_TRIGGER.PUT_SELECT)) {
                    // On the field, skills triggered by PUT or PUT_SELECT take no slot, so later
                    // icons shift left.
                    continue;
                }
                int icon = skill.icon;
                //アイコン番号が未設定はスキップ
                if(icon <= 0) {
                    continue;
                }
                // i counts only the skills that produced an icon, so the card's shown skills must
                // fit in skillIconObjects.
                GameObject obj = skillIconObjects[i];
                Image image = obj.GetComponent<Image>();
                // Icon numbers are 1-based: icon 1 uses SkillIconSprites[0].
                int num2 = icon - 1;
                image.sprite = SkillIconSprites[num2];
                // White makes a slot visible again after an earlier call had cleared it.
                image.color = Color.white;
                i++;
            }
        }
        //アイコン数を埋める
        for(; i < num; i++) {
            // Leftover slots: with 4 slots and 2 icons placed, i runs over 2 and 3.
            GameObject obj = skillIconObjects[i];
            Image image = obj.GetComponent<Image>();
            image.color = Color.clear;
        }
    }

    /// <summary>
    /// Animates a card moving from hand to field. It hides the hand-only numbers and icons, then
    /// fades the full-card image over 0.3 s to a transparent team tint: blue for the player, red
    /// otherwise. Next it switches to BATTLE_FIELD and fades the battle image from that tint up to
    /// white over 0.4 s.
    /// </summary>
    public void ViewBattleHandToField(bool isPlayer) {
        Color fadeColor;
        if(isPlayer) {
            // Alpha is 0, so the first tween both tints and fades out; the same color is the start
            // value of the second fade.
            fadeColor = new Color(0, 0, 1, 0);
        } else {
            fadeColor = new Color(1, 0, 0, 0);
        }

        atkNumber1.gameObject.SetActive(false);
        defNumber1.gameObject.SetActive(false);
        costNumber.gameObject.SetActive(false);
        // The bar width is captured here, before the switch, and SetType captures it again for
        // BATTLE_FIELD.
        actSpeedWsize = actSpeedBarRect.sizeDelta.x;
        foreach(GameObject skillIconObj in skillIconObjects1) {
            skillIconObj.SetActive(false);
        }

        ViewActive = false;
        Image image = cardImageObject1.GetComponent<Image>();

        GoTweenFlow flow = new GoTweenFlow();
        GoTween t1 = new GoTween(image, 0.3f, new GoTweenConfig().colorProp("color", fadeColor), null);
        flow.insert(0f, t1);
        // Playback speed follows BattleWait.timeScale, like the other battle tweens in this class.
        flow.timeScale = BattleWait.timeScale;
        flow.autoRemoveOnComplete = true;
        flow.play();

        // The layout switch waits for the fade-out, so the image swap happens while the card is
        // transparent.
        flow.setOnCompleteHandler((action) => {
            //タイプ切り替え
            SetType(CARD_IMAGE_TYPE.BATTLE_FIELD);

            GoTweenFlow flow2 = new GoTweenFlow();
            // cardImageObject now refers to the battle image because SetType has just run. Its
            // color is set to the tint first so the fade-in starts transparent.
            Image image2 = cardImageObject.GetComponent<Image>();
            image2.color = fadeColor;
            GoTween t2 = new GoTween(image2, 0.4f, new GoTweenConfig().colorProp("color", Color.white), null);
            flow2.insert(0f, t2);
            flow2.timeScale = BattleWait.timeScale;
            flow2.autoRemoveOnComplete = true;
            flow2.play();

        });
    }

    /// <summary>
    /// Destroys any tweens still targeting the current attack and HP transforms when the card is
    /// destroyed.
    /// </summary>
    private void OnDestroy() {
        if(atkNumber != null) {
            List<GoTween> list = Go.tweensWithTarget(atkNumber.transform);
            if(list != null) {
                foreach(GoTween tween in list) {
                    tween.destroy();
                }
            }
        }
        if(defNumber != null) {
            List<GoTween> list = Go.tweensWithTarget(defNumber.transform);
            if(list != null) {
                foreach(GoTween tween in list) {
                    tween.destroy();
                }
            }
        }
    }

    /// <summary>
    /// バトル中の出現演出
    /// </summary>
    public void ViewBattleFieldPop() {
        // Uses the current attack and HP widgets, so SetType must have run first; each widget gets
        // the pop animation below.
        ViewBattleNumberAnimation(atkNumber.gameObject.transform);
        ViewBattleNumberAnimation(defNumber.gameObject.transform);
    }

    /// <summary>
    /// Pops a number: it scales to 1.4 times its current scale over 0.2 s, holds for 0.6 s, then
    /// returns to the original scale over 0.2 s. A scale of 1 goes to 1.4 and back.
    /// </summary>
    private void ViewBattleNumberAnimation(Transform trans) {
        //終了させたい場合はしたのCompleteCallback時に呼ぶ
        List<GoTween> list = Go.tweensWithTarget(trans);
        // Earlier tweens on this transform are forced to their end before the scale is read, so
        // the new pop is based on the scale they leave rather than an in-between value.
        if(list != null) {
            foreach(GoTween tween in list) {
                tween.complete();
            }
        }

        Vector3 targetScale = trans.localScale * 1.4f;
        Vector3 defaultScale = trans.localScale;

        GoTween twn = new GoTween(trans, 0.2f, new GoTweenConfig().scale(targetScale));
        GoTween twn2 = new GoTween(trans, 0.2f, new GoTweenConfig().scale(defaultScale));

        GoTweenChain chain = new GoTweenChain();
        // The chain lasts 0.2 + 0.6 + 0.2 = 1.0 s before time scaling.
        chain.append(twn).appendDelay(0.6f).append(twn2);
        chain.autoRemoveOnComplete = true;
        chain.timeScale = BattleWait.timeScale;
        chain.play();
    }

    /// <summary>
    /// バトル中のステータス更新
    /// </summary>
    public void ViewBattleRefresh(BattleMain.BattleCard battleCard) {
        // A null card leaves colors and numbers unchanged.
        if(battleCard == null) {
            return;
        }

        // Cost uses the opposite color rule to attack and HP. A lowered cost (negative AddCost)
        // shows GREED and a raised one RED, while attack and HP show GREED when raised.
        int addCost = battleCard.AddCost;
        if (addCost < 0) {
            costNumber.ImageType = NUMBER_IMAGE.GREED;
        } else if (addCost > 0) {
            costNumber.ImageType = NUMBER_IMAGE.RED;
        } else {
            costNumber.ImageType = NUMBER_IMAGE.WHITE;
        }

        int addAtk = battleCard.AddAtk;
        if(addAtk > 0) {
            atkNumber.ImageType = NUMBER_IMAGE.GREED;
        } else if(addAtk < 0) {
            atkNumber.ImageType = NUMBER_IMAGE.RED;
        } else {
            atkNumber.ImageType = NUMBER_IMAGE.WHITE;
        }

        int addHp = battleCard.AddHP;
        if(addHp > 0) {
            defNumber.ImageType = NUMBER_IMAGE.GREED;
        } else if(addHp < 0) {
            defNumber.ImageType = NUMBER_IMAGE.RED;
        } else {
            defNumber.ImageType = NUMBER_IMAGE.WHITE;
        }

        // Only changed values are written and popped, so a refresh with identical stats animates
        // nothing; the colors are still updated on every call.
        if(costNumber.Number != battleCard.Cost) {
            costNumber.Number = battleCard.Cost;
            ViewBattleNumberAnimation(costNumber.gameObject.transform);
        }
        if(atkNumber.Number != battleCard.Atk) {
            atkNumber.Number = battleCard.Atk;
            ViewBattleNumberAnimation(atkNumber.gameObject.transform);
        }
        if(defNumber.Number != battleCard.HP) {
            defNumber.Number = battleCard.HP;
            ViewBattleNumberAnimation(defNumber.gameObject.transform);
        }
    }

    /// <summary>
    /// Converts the card's action speed into a fill fraction and draws the bar, instantly when
    /// isSkip is true.
    /// </summary>
    public void ViewActSpeed(BattleMain.BattleCard battleCard, bool isSkip = true) {
        // Divides by actSpeedMax - 1, e.g. actSpeed 2 with actSpeedMax 5 gives 2 / 4 = 0.5. When
        // actSpeedMax is 2 or less, the fraction is forced to 0.
        float max = (battleCard.actSpeedMax - 1);
        float percent = 0f;
        if(max <= 1) {
            percent = 0f;
        } else {
            percent = battleCard.actSpeed / max;
        }

        // An empty bar is always set without animation; otherwise the 1 s tween runs only when
        // isSkip is false.
        float time = (percent <= 0 || isSkip) ? 0 : 1f;
        viewActSpeed(percent, time);
    }

    /// <summary>
    /// Moves the mask and bar rectangles in opposite directions by the same amount to show the
    /// fraction. It does nothing unless the action-speed object is active, which SetType turns on
    /// only for BATTLE_FIELD.
    /// </summary>
    private void viewActSpeed(float percent, float animationTime) {
        if(actSpeedObject.activeSelf == false) {
            return;
        }

        // Fractions above 1 are clamped to a full bar.
        if(percent > 1f) {
            percent = 1f;
        }
        // With a width of 100, fraction 0.5 puts the mask at x = -50 and the bar at x = 50.
        // Fraction 1 puts both at 0, and fraction 0 gives -100 and 100.
        Vector3 mask = new Vector3(actSpeedWsize * percent - (actSpeedWsize), actSpeedMaskRect.localPosition.y, actSpeedMaskRect.localPosition.z);
        Vector3 bar = new Vector3(actSpeedWsize - (actSpeedWsize * percent), actSpeedBarRect.localPosition.y, actSpeedBarRect.localPosition.z);

        //終了させたい場合はしたのCompleteCallback時に呼ぶ
        List<GoTween> list = Go.tweensWithTarget(actSpeedMaskRect, false);
        // Running tweens on both rects are destroyed rather than completed, so a new value takes
        // over from wherever an unfinished animation stopped.
        if(list != null) {
            foreach(GoTween tween in list) {
                tween.destroy();
            }
        }
        //終了させたい場合はしたのCompleteCallback時に呼ぶ
        list = Go.tweensWithTarget(actSpeedBarRect, false);
        if(list != null) {
            foreach(GoTween tween in list) {
                tween.destroy();
            }
        }


        //アニメーション時間が設定されていた場合はアニメーションを開始
        if(animationTime > 0) {
            // Both tweens share the battle time scale, so the mask and bar move in step.
            float timeScale = BattleWait.timeScale;
            GoTween twMask = actSpeedMaskRect.localPositionTo(animationTime, mask);
            twMask.timeScale = timeScale;
            GoTween twBar = actSpeedBarRect.localPositionTo(animationTime, bar);
            twBar.timeScale = timeScale;
        } else {
            actSpeedMaskRect.localPosition = mask;
            actSpeedBarRect.localPosition = bar;
        }
    }
}
