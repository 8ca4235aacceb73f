/*
 * Shows the outcome of a quest or challenge battle, taking the reward from the response held on
 * the parent QuestMainController. Init fills the texts and fades the panel in. It then either
 * shows the close button at once or, when there are item rewards, opens RewardConfirmation first
 * and reveals the close button through its callback. PushCloseBtn restores the footer and resets
 * the clear flag to -1. It then returns to the episode list or the challenge list, depending on
 * the stored challengeID.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエスト・チャレンジのバトル結果。獲得EXPとゴールドを出して報酬確認を開き、閉じるとクエスト画面へ戻る
/// </summary>
public class BattleResult : MonoBehaviour
{
    [SerializeField] private CanvasGroup resultCanvasGroup;
    [SerializeField] private Text resultText;
    [SerializeField] private Text expText;
    [SerializeField] private Text goldText;
    [SerializeField] private RewardConfirmation rewardConfirmation;
    [SerializeField] private Button closeBtn;

    // フェードイン時間
    private const float alphaFadeSpd = 0.3f;
    private int challengeID;

    public float GetAlphaFadeSpd()
    {
        return alphaFadeSpd;
    }

    /// <summary>
    /// challengeID が 0 ならクエスト (qst1220)、ほかはチャレンジ (chl1220) の結果
    /// </summary>
    public void Init(int someChallengeID)
    {
        challengeID = someChallengeID;
        QuestMainController controller = GetComponentInParent<QuestMainController>();
        RewardQST1220 reward = challengeID == 0 ? controller.Nodedataqst1220.reward : controller.Nodedatachl1220.reward;

        // An IsClear of 1 shows a win; any other value shows a draw.
        resultText.text = SingletonMonoBehaviour<UserData>.Instance.IsClear == 1 ? "勝利" : "引き分け";
        expText.SetText("獲得EXP:{0}", reward.p_exp);
        goldText.SetText("獲得ゴールド:{0}", reward.gold);
        resultCanvasGroup.alpha = 0f;
        Go.to(resultCanvasGroup, alphaFadeSpd, new GoTweenConfig().floatProp("alpha", 1f));

        closeBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.AddListener(PushCloseBtn);
        // With no item rewards (w_reward empty) only the close button appears; otherwise only the
        // confirmation does, so the player goes through the rewards before closing.
        closeBtn.gameObject.SetActive(reward.w_reward.Count == 0);
        rewardConfirmation.gameObject.SetActive(reward.w_reward.Count > 0);
        if (reward.w_reward.Count > 0)
        {
            rewardConfirmation.SetBtlResult = this;
            rewardConfirmation.Init(reward, () => closeBtn.gameObject.SetActive(true));
        }
    }

    private void PushCloseBtn()
    {
        QuestMainController controller = GetComponentInParent<QuestMainController>();
        SingletonMonoBehaviour<SceneController>.Instance.Footer.gameObject.SetActive(true);
        SingletonMonoBehaviour<UserData>.Instance.IsClear = -1;
        gameObject.SetActive(false);

        // クエストはエピソード一覧へ、チャレンジはフェードしてチャレンジ一覧へ
        if (challengeID == 0)
        {
            controller.ShowStoryCheck(SingletonMonoBehaviour<UserData>.Instance.SelectedSymbolID);
        }
        else
        {
            controller.StartFadeIn(controller.SetChallengeQuest);
        }
    }
}
