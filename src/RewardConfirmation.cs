/*
 * Shows up to five clear rewards one at a time, playing an effect at each slot, driven by a state
 * machine that Update advances every frame. Init registers the states and enters Init. Init fades
 * the canvas in, Start launches the reveal coroutines, WaitTap waits for all slots to open or for
 * a tap that reveals the rest, and End runs the callback before resting in Idle. The reveal
 * coroutines and the tap handler share nowOpenCnt and isAllOpenEnd. SetBtlResult must be set
 * before Init because the fade speed comes from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System;

public class RewardConfirmation : MonoBehaviour {
    [Header("クリア報酬アイテム画像リスト")]
    [SerializeField][Tooltip("List<Image>")]
    private List<Image> ClearRewardImageIcon;
    [Header("クリア報酬個数表示テキストリスト")]
    [SerializeField][Tooltip("List<Text>")]
    private List<Text> ClearRewardNumberText;
    [Header("クリア報酬カード")]
    [SerializeField][Tooltip("List<CardImageUI>")]
    private List<CardImageUI> ClearCardImage;

    [Header("報酬アイテム画像「カード」")]
    [SerializeField][Tooltip("Sprite")]
    private Sprite Card;
    [Header("報酬アイテム画像「チャレンジチケット」")]
    [SerializeField][Tooltip("Sprite")]
    private Sprite ChallengeTicket;
    [Header("報酬アイテム画像「クラフトポイント」")]
    [SerializeField][Tooltip("Sprite")]
    private Sprite CraftPoint;
    [Header("報酬アイテム画像「クリスタル」")]
    [SerializeField][Tooltip("Sprite")]
    private Sprite Crystal;
    [Header("報酬アイテム画像「クリスタルの欠片」")]
    [SerializeField][Tooltip("Sprite")]
    private Sprite Crystal_shard;
    [Header("報酬アイテム画像「ゴールド」")]
    [SerializeField][Tooltip("Sprite")]
    private Sprite Gold;
    [Header("報酬アイテム画像「アイテム」")]
    [SerializeField][Tooltip("Sprite")]
    private Sprite Item;
    [Header("フェード出現用キャンバスグループ")]
    [SerializeField][Tooltip("CanvasGroup")]
    private CanvasGroup canvasGroup;

    /// <summary>
    /// The same effect name is used to play the effect for each slot and to destroy it when a tap
    /// skips ahead.
    /// </summary>
    private const string effName = "effect200";
    private const float effSpd = 0.8f;
    private const float effScale = 0.01f;
    private const float nextEffDelayTime = 0.3f;
    private const float spriteSetTime = 0.8f;
    /// <summary>
    /// InitRewardData indexes all five icon slots, so ClearRewardImageIcon needs at least this many
    /// entries.
    /// </summary>
    private const int MAX_REWARD_NUM = 5;

    private class GetItemData {
        public QuestRewardType rewardType;
        public string type;
        public int num;
        /// <summary>
        /// The id defaults to -1 and is only read for CARD rewards, where it builds the CardStatus.
        /// </summary>
        public int id;

        public GetItemData(QuestRewardType rewardType, string type, int num, int id = -1){
            this.rewardType = rewardType;
            this.type = type;
            this.num = num;
            this.id = id;
        }
    }

    private List<GetItemData> rewardData = new List<GetItemData>();
    private int rewardItemNum;
    /// <summary>
    /// Index of the next slot to reveal, which is also the index into effPosLst and ClearCardImage.
    /// </summary>
    private int nowOpenCnt;
    private bool isAllOpenEnd;
    /// <summary>
    /// Becomes true only after the first effect has started, 0.4 s into Start.
    /// </summary>
    private bool isEffStart;
    BattleResult btlResult;
    public BattleResult SetBtlResult{
        set{ btlResult = value;}
    }

    /// <summary>
    /// One effect position per slot, read by GetEffectPos using nowOpenCnt.
    /// </summary>
    private List<Vector3> effPosLst = new List<Vector3>(){
        new Vector3(-2.3f, 1.4f, 0f),
        new Vector3(-1.1f, 1.4f, 0f),
        new Vector3(   0f, 1.4f, 0f),
        new Vector3( 1.1f, 1.4f, 0f),
        new Vector3( 2.3f, 1.4f, 0f)
    };
    private Action m_endCallback;

    private enum kState {
        Init,
        Start,
        WaitTap,
        End,
        Idle
    }
    private StateMachine<kState> m_stateMachine = new StateMachine<kState>();
    public void Init(RewardQST1220 reward, Action endCallBack){
        m_endCallback = endCallBack;
        m_stateMachine.ClearStateMachine();
        m_stateMachine.AddState(kState.Init, () => {
            canvasGroup.alpha = 0f;
            List<W_Reward> rewardLst = reward.w_reward;
            nowOpenCnt = 0;
            isAllOpenEnd = false;
            isEffStart = false;
            InitRewardData(rewardLst);
            // Start is entered only when the fade tween completes, so the reveal cannot begin
            // while the panel is still transparent.
            Go.to(canvasGroup, btlResult.GetAlphaFadeSpd(), new GoTweenConfig().floatProp("alpha", 1f)).setOnCompleteHandler((cmp) => {
                m_stateMachine.ChangeState(kState.Start);
            });
        });
        m_stateMachine.AddState(kState.Start, () => {
            StartCoroutine(PlayRewardOpenAnim());
            // The coroutine keeps running on its own while the machine moves straight to WaitTap.
            m_stateMachine.ChangeState(kState.WaitTap);
        });
        // WaitTap passes its logic as the second delegate, so it runs on every state machine
        // update rather than once on entry.
        m_stateMachine.AddState(kState.WaitTap, null, () => {
            if(isAllOpenEnd){
                // DelayChangeState switches to Idle at once, so this branch fires only once and
                // not on every frame.
                DelayChangeState(kState.End, 0.5f);
            } else if(IsTapped() && !isAllOpenEnd){
                // Taps are ignored until the first effect has started for a single reward, or
                // until the first slot is revealed when there are several.
                if(rewardItemNum == 1 && !isEffStart) return;
                else if(rewardItemNum > 1 && nowOpenCnt < 1) return;
                else if(nowOpenCnt < rewardItemNum){
                    // Setting this flag stops the running RewardItemOpen from starting another
                    // effect after its current wait.
                    isAllOpenEnd = true;
                    EffectController.Instance.DestroyEffect(effName);
                    // Fills every unopened slot at once; for example, with four rewards and
                    // nowOpenCnt 2, slots 2 and 3 are filled.
                    for(int repCnt = nowOpenCnt; repCnt < rewardItemNum; repCnt++){
                        Image img = ClearRewardImageIcon[repCnt];
                        Text txt = ClearRewardNumberText[repCnt];
                        SetRewardItemSprite(rewardData[repCnt], img, txt);
                    }
                    DelayChangeState(kState.End, 0.5f);
                }
            }
        });
        m_stateMachine.AddState(kState.End, () => {
            if(m_endCallback != null){
                m_endCallback();
            }
            m_stateMachine.ChangeState(kState.Idle);
        });
        m_stateMachine.AddState(kState.Idle, () => {
        });
        m_stateMachine.ChangeState(kState.Init);
    }

    /// <summary>
    /// Example: three rewards show slots 0 to 2 with empty text, hide slots 3 and 4, and add 3 to
    /// rewardItemNum. Rewards past the fifth are ignored.
    /// </summary>
    private void InitRewardData(List<W_Reward> rewardLst){
        for(int itemCnt = 0; itemCnt < MAX_REWARD_NUM; itemCnt++){
            if(itemCnt < rewardLst.Count){
                W_Reward rewardData = rewardLst[itemCnt];
                this.rewardData.Add(new GetItemData(QuestRewardType.Clear, rewardData.type, rewardData.num, rewardData.id));

                ClearRewardImageIcon[itemCnt].gameObject.SetActive(true);
                ClearRewardNumberText[itemCnt].text = string.Empty;
                this.rewardItemNum++;
            } else ClearRewardImageIcon[itemCnt].gameObject.SetActive(false);
        }
    }

    private void Update() {
        m_stateMachine.UpdateStateMachine();
    }

    /// <summary>
    /// Waits 0.4 s before the first effect and only then sets isEffStart, which unlocks tapping for
    /// a single reward.
    /// </summary>
    IEnumerator PlayRewardOpenAnim(){
        yield return new WaitForSeconds(0.4f);
        RewardOpenAnimation();
        isEffStart = true;
    }
    /// <summary>
    /// Plays the effect at the current slot, then starts RewardItemOpen, which calls back here for
    /// the next slot, so the two form a chain across the slots.
    /// </summary>
    private void RewardOpenAnimation(){
        var effectPos = GetEffectPos();
        GameObject effObj = EffectController.Instance.PlayEffect(effName, effSpd, 0f, effectPos);
        effObj.transform.localScale = new Vector3(effScale, effScale, effScale);
        StartCoroutine(RewardItemOpen());
    }
    /// <summary>
    /// An unknown type leaves the sprite null but still turns the image white and shows the count
    /// text, for example "×200".
    /// </summary>
    private void SetRewardItemSprite(GetItemData getItemdata, Image img, Text txt){
        txt.text = string.Empty;

        img.sprite = null;
        switch (getItemdata.type) {
            case "GOLD":
                img.sprite = Gold;
                break;
            case "CRAFT_POINT":
                img.sprite = CraftPoint;
                break;
            case "C_TICKET":
                img.sprite = ChallengeTicket;
                break;
            case "CRYSTAL":
                img.sprite = Crystal;
                break;
            case "CRYSTAL_SHARD":
                img.sprite = Crystal_shard;
                break;
            case "CARD":
                img.sprite = Card;
                // The card image is chosen by nowOpenCnt, not by a slot parameter.
                ClearCardImage[nowOpenCnt].gameObject.SetActive(true);
                ClearCardImage[nowOpenCnt].cardStatus = new CardStatus(getItemdata.id,1,1,0,0,0);
                break;
            case "ITEM":
                img.sprite = Item;
                break;

        }
        img.color = Color.white;
        txt.text = "×" + getItemdata.num.ToString();
    }

    /// <summary>
    /// Each slot takes 1.1 s: with three rewards, the reveals land at 1.2, 2.3 and 3.4 s after
    /// Start, and the end flag is set at 3.7 s.
    /// </summary>
    IEnumerator RewardItemOpen() {
        // The slot is blanked to transparent while its effect plays.
        ClearRewardImageIcon[nowOpenCnt].sprite = null;
        ClearRewardImageIcon[nowOpenCnt].color = Color.clear;

        yield return new WaitForSeconds(spriteSetTime);

        Image img = ClearRewardImageIcon[nowOpenCnt];
        Text txt = ClearRewardNumberText[nowOpenCnt];
        SetRewardItemSprite(rewardData[nowOpenCnt], img, txt);
        nowOpenCnt++;

        yield return new WaitForSeconds(nextEffDelayTime);

        // The flag is checked after the wait so that a tap-skip during the wait ends the chain.
        if(nowOpenCnt < rewardItemNum && !isAllOpenEnd){
            RewardOpenAnimation();
        }else{
            isAllOpenEnd = true;
        }
    }

    /// <summary>
    /// Appends itemNum references to a single W_Reward worth 200 GOLD.
    /// </summary>
    private void SetDebugData(List<W_Reward> rewardLst, int itemNum){
        Debug.Log("データ無し！::ダミーデータを設定して表示");
        W_Reward dmyReward = new W_Reward();
        dmyReward.type = "GOLD";
        dmyReward.num = 200;
        dmyReward.id = -1;
        for(int itemCnt = 0; itemCnt < itemNum; itemCnt++){
            rewardLst.Add(dmyReward);
        }
    }

    private Vector3 GetEffectPos(){
        return effPosLst[nowOpenCnt];
    }

    private bool IsTapped(){
        // True only in the frame where the primary mouse button is released.
        return Input.GetMouseButtonUp(0);
    }

    private void DelayChangeState(kState nextState, float delay){
        StartCoroutine(ChangeState(nextState, delay));
    }

    /// <summary>
    /// Holds the machine in Idle during the delay so WaitTap's update stops asking again.
    /// </summary>
    IEnumerator ChangeState(kState nextState, float delay){
        m_stateMachine.ChangeState(kState.Idle);
        yield return new WaitForSeconds(delay);
        m_stateMachine.ChangeState(nextState);
    }
}
