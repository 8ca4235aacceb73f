/*
 * Drives the pre-battle screen for one quest. One Init overload takes a normal quest with its
 * difficulty data, the other a challenge quest, and each fills the texts, the background map and
 * the last-played IDs in UserData. LastClearChallengeID doubles as the mode flag, zero for a
 * normal quest and the challenge ID otherwise, and the play button reads it to choose between the
 * quest and challenge requests. Before that request, play is blocked by a full card inventory,
 * short LP or a locked hard quest, checked in that order.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayStyleSelect : MonoBehaviour
{
    [SerializeField]
    private Text UseLP;

    [SerializeField]
    private Image Field;

    [SerializeField]
    private DeckSelectModule Deckselectmodule;

    [SerializeField]
    private Text DifficulityText;

    [SerializeField]
    private Button OKButton;

    [SerializeField]
    private GameObject DetailModal;

    [SerializeField]
    private GameObject noLpAlertPopUpObj;

    [SerializeField]
    private Text QuestNum;

    [SerializeField]
    private Text QuestName;

    [SerializeField]
    private string QuestNameOR;

    [SerializeField]
    private Text ClearConditions;
    

    public QuestMainController Questmaincontroller;

    QuestData Questdata;

    QuestDifficulityData Questdifficulitydata;

    ChallengeQuestData Challengequestdata;

    public void Init(QuestData qstData, QuestDifficulityData qstDiffData)
    {
        // The other kind's data is cleared because OpenNoLPAlertPopUp takes the cost from
        // whichever of the two is non-null.
        Challengequestdata = null;
        Questdata = qstData;
        Questdifficulitydata = qstDiffData;
        SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID = 0;
        SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID = Questdata.QUEST_ID;

        CreateBgMap(Questdata.PAGE_ID);

        QuestNameOR = Questdata.NAME;
        ClearConditions.text = Questdifficulitydata.SUM;
        UseLP.text = "消費LP:" + qstDiffData.COST;
        // The controller derives both the episode title and the episode number from the same quest
        // name.
        QuestName.text = Questmaincontroller.GetEpisodeText(qstData.NAME);
        QuestNum.text = Questmaincontroller.GetEpisodeNumber(qstData.NAME);
    }

    public void Init(ChallengeQuestData chlQstData)
    {
        Challengequestdata = chlQstData;
        Questdata = null;
        // A challenge ID of zero would read as a normal quest when play is pressed, so challenge
        // IDs are expected to be non-zero.
        SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID = Challengequestdata.CHALLENGE_ID;
        SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID = Challengequestdata.QUEST_ID;

        // The challenge has no page of its own here, so the controller's current page supplies the
        // background.
        CreateBgMap(Questmaincontroller.NowPageID);
        QuestNameOR = Challengequestdata.NAME;
        QuestName.text = Challengequestdata.NAME;
        ClearConditions.text = "勝利条件：" + Challengequestdata.SUM;
        UseLP.text = "消費LP:" + Challengequestdata.COST.ToString();
    }

    void CreateBgMap(int pageID)
    {
        Field.sprite = Questmaincontroller.GetPageMapDataDic[pageID].GetMapSprite;
        Field.SetNativeSize();
        Field.transform.localPosition = new Vector3(320f, 0f, 0f);
        Field.gameObject.SetActive(true);
    }

    /// <summary>
    /// Nolpの時に代行ポップを出す処理＆出した場合は処理を止めるためにtrueを返す
    /// </summary>
    private bool OpenNoLPAlertPopUp()
    {
        int costLp = 0;
        if (Questdata != null)
        {
            costLp = Questdifficulitydata.COST;
        }
        else if (Challengequestdata != null)
        {
            costLp = Challengequestdata.COST;
        }

        // A cost of zero skips the check; a cost of 10 with 7 LP opens the popup and returns true,
        // so the caller stops.
        if ( costLp > 0 && Questmaincontroller.GetHeader.nowLp < costLp)
        {
            GameObject modal = ModalWindow.ModalObject(this.noLpAlertPopUpObj, "NoLpAlertPopUp", "Bg", null, null);
            NoLpAlertPopUp NoLpAlertPopUp = modal.GetComponent<NoLpAlertPopUp>();
            // Both callbacks only close the modal, so after a gem recovery the player must press
            // play again.
            NoLpAlertPopUp.Init(
                OkCallBack: () =>
                {
                    ModalWindow.SetClose(modal);
                },
                closeCallBack: () =>
                {
                    ModalWindow.SetClose(modal);
                }
            );

            return true;
        }

        return false;
    }

    //シングルプレイのボタンを押した時
    public void OnClickSinglePlayButton()
    {
        // The card limit is checked first, so a full inventory shows its modal even when LP is
        // also short.
        if (SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Count >= 300)
        {
            ModalWindow.ModalOk("カード所持限界", "カードが所持限界です\n不要なカードを破棄してください", null);
            return;
        }

        if (this.OpenNoLPAlertPopUp())
        {
            return;
        }

        // Only normal quests are locked in hard mode: with a normal clear ID of 12, hard quest 13
        // is refused until normal quest 13 is cleared.
        if (SingletonMonoBehaviour<UserData>.Instance.IsHard && Questdata != null && Questdata.QUEST_ID > SingletonMonoBehaviour<UserData>.Instance.ClearQuestID)
        {
            
            ModalWindow.ModalOk("まだ挑戦できません", "Normalモードクリアで解放されます", null);
            return;
        }

        // QuestNameOR was set by Init, so the stored stage name is the raw quest or challenge
        // name, not the split episode text.
        SingletonMonoBehaviour<UserData>.Instance.StageName = this.QuestNameOR;

        //チャレンジクエストか通常クエストかを確認
        if (SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID != 0)
        {
            // These lines write back the same IDs Init stored, taken from the held challenge data.
            SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID = Challengequestdata.CHALLENGE_ID;
            SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID = Challengequestdata.QUEST_ID;
            Questmaincontroller.ConnectChl1210(SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID, SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID, SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID, SelectQuestMode.Battle);
        }
        else
        {
            SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID = 0;
            SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID = Questdata.QUEST_ID;
            Questmaincontroller.ConnectQst1210(SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID, SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID, SelectQuestMode.Battle, -1);
        }
    }
    void OnEnable()
    {
        Questmaincontroller.SetBackBtnType(BackBtnType.QuestChalenge);
        this.Deckselectmodule.Init(false, null, null);
        Questmaincontroller.GetHeader.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);
        // Challenges show no difficulty label; otherwise the label follows the same IsHard flag
        // the play checks use.
        if (Questmaincontroller.IsChallenge)
        {
            DifficulityText.text = string.Empty;
        }
        else
        {
            if (SingletonMonoBehaviour<UserData>.Instance.IsHard)
            {
                DifficulityText.text = "Hard";
            }
            else
            {
                DifficulityText.text = "Normal";
            }
        }
    }
    void Update()
    {
        // This runs every frame, so the button follows the deck module's state without any event
        // wiring.
        if (this.Deckselectmodule.GetModuleState())
        {
            this.OKButton.interactable = false;
        }
        else
        {
            this.OKButton.interactable = true;
        }
    }

    //詳しく見るボタンを押した時
    public void OnClickDetailButton()
    {
        GameObject Modaldetail = ModalWindow.ModalObject(DetailModal, "QuestBattleDetailBG", "QuestBattleDetailMain", "CloseButton", null);
        var QuestbatlleDetail = Modaldetail.GetComponentInChildren<QuestBatlleDetail>();
        // The overload is chosen by whether the challenge selection object is active, not by which
        // Init ran, so the two must agree or the data used for the chosen kind is null.
        if (Questmaincontroller.ChallengeQuestSelect.activeSelf)
        {
            QuestbatlleDetail.Init(Challengequestdata, Questmaincontroller.Battlerecordlistchallenge);
        }
        else
        {
            QuestbatlleDetail.Init(Questdifficulitydata, Questdata.QUEST_ID, Questmaincontroller.Battlerecordlist);
        }
    }
}
