/*
 * Builds the list of running challenges, each button showing the challenge name and end time. A
 * tap fills ChallengeQuestSelect with that challenge's quests from CHALLENGEQUESTSTATUS and marks
 * the ones the user has cleared. The controller's back button type follows the level being shown.
 * Tapping a quest opens PlayStyleSelect with its data. Disabling the object clears the
 * controller's ChallengeAppear flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 開催中のチャレンジ一覧と、選んだチャレンジのクエスト一覧 (ChallengeQuestSelect)
/// </summary>
public class ChallengeSelect : MonoBehaviour
{
    [SerializeField] private GameObject challengeBtnPrefab;
    [SerializeField] private GameObject content;

    private QuestMainController controller;
    private List<GameObject> questBtnLst = new List<GameObject>();

    /// <summary>
    /// isOpen はバトル結果から戻った時。遊んだチャレンジ (LastClearChallengeID) のクエスト一覧を開く
    /// </summary>
    public void Initialize(List<ChallengeData> challengeLst, List<long> timeLimitLst, bool isOpen)
    {
        controller = GetComponentInParent<QuestMainController>();
        controller.SetBackBtnType(BackBtnType.ChallengeQuestSelect);

        foreach (Transform child in content.transform)
        {
            Destroy(child.gameObject);
        }

        // challengeLst and timeLimitLst are read by the same index, so timeLimitLst needs at least
        // as many entries.
        for (int i = 0; i < challengeLst.Count; i++)
        {
            int challengeID = challengeLst[i].CHALLENGE_ID;
            GameObject item = Instantiate(challengeBtnPrefab, content.transform, false);
            item.name = "Challenge" + challengeID;
            // The end time is a Unix time turned into a date and shown as year/month/day
            // hour:minute.
            item.GetComponentInChildren<Text>().SetText("{0}\n{1:yyyy/MM/dd HH:mm}まで", challengeLst[i].NAME, UnixTime.FromUnixTime(timeLimitLst[i]));
            item.GetComponentInChildren<Button>().onClick.AddListener(() => OpenQuestList(challengeID));
        }

        if (isOpen)
        {
            OpenQuestList(SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID);
        }
    }

    private void OpenQuestList(int challengeID)
    {
        controller.ChallengeQuestSelect.SetActive(true);
        controller.SetBackBtnType(BackBtnType.ChallengeQuestLst);

        // Only the quest buttons tracked in questBtnLst are destroyed before the list is rebuilt,
        // not every child of ChallengeQuestSelect.
        foreach (GameObject btn in questBtnLst)
        {
            Destroy(btn);
        }
        questBtnLst.Clear();

        foreach (ChallengeQuestData chlQstData in CHALLENGEQUESTSTATUS.ChallengeQuest.FindAll(x => x.CHALLENGE_ID == challengeID))
        {
            ChallengeQuestData data = chlQstData;
            // A quest counts as cleared when some user challenge record matches both its challenge
            // id and its quest id.
            bool isClear = SingletonMonoBehaviour<UserData>.Instance.Userchallangedata.Exists(x => x.challenge_id == data.CHALLENGE_ID && x.quest_id == data.QUEST_ID);
            GameObject item = Instantiate(challengeBtnPrefab, controller.ChallengeQuestSelect.transform, false);
            item.name = "ChallengeQuest" + data.QUEST_ID;
            item.GetComponentInChildren<Text>().SetText("{0}{1}\n消費LP:{2}", data.NAME, isClear ? " (クリア)" : string.Empty, data.COST);
            item.GetComponentInChildren<Button>().onClick.AddListener(() =>
            {
                controller.Playstyleselect.SetActive(true);
                controller.Playstyleselect.GetComponent<PlayStyleSelect>().Init(data);
            });
            questBtnLst.Add(item);
        }
    }

    void OnDisable()
    {
        // 閉じたらチャレンジボタンでまた開けるようにする
        if (controller != null)
        {
            controller.ChallengeAppear = false;
        }
    }
}
