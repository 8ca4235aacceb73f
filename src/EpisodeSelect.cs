/*
 * Lists one button per difficulty row, matched to its quest by QUEST_ID. Each is labelled with the
 * episode number and text the controller derives from the quest name, plus the LP cost. Tapping a
 * story episode (STORY above 0) asks the controller to connect in story mode with the selected
 * deck; any other episode opens PlayStyleSelect.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// エリアのエピソード一覧。ストーリーのエピソードはストーリー再生へ、ほかはデッキ選択 (PlayStyleSelect) へ進む
/// </summary>
public class EpisodeSelect : MonoBehaviour
{
    [SerializeField] private GameObject episodeBtnPrefab;
    [SerializeField] private GameObject content;

    private QuestMainController controller;

    public QuestMainController SetController
    {
        set { controller = value; }
    }

    public void Init(QuestData[] qstDatas, QuestDifficulityData[] qstDiffDatas)
    {
        foreach (Transform child in content.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (QuestDifficulityData qstDiffData in qstDiffDatas)
        {
            QuestDifficulityData diffData = qstDiffData;
            // Array.Find returns null when no quest has this id, and the label then reads
            // qstData.NAME, so every difficulty row needs a matching quest.
            QuestData qstData = System.Array.Find(qstDatas, data => data.QUEST_ID == diffData.QUEST_ID);
            GameObject item = Instantiate(episodeBtnPrefab, content.transform, false);
            item.name = "Episode" + diffData.QUEST_ID;
            item.GetComponentInChildren<Text>().SetText("{0} {1}\n消費LP:{2}", controller.GetEpisodeNumber(qstData.NAME), controller.GetEpisodeText(qstData.NAME), diffData.COST);
            // The click handler captures this row's quest and difficulty data.
            item.GetComponentInChildren<Button>().onClick.AddListener(() => SelectEpisode(qstData, diffData));
        }
    }

    private void SelectEpisode(QuestData qstData, QuestDifficulityData qstDiffData)
    {
        // STORY はストーリー番号。読み終えるとクリアになる
        if (qstDiffData.STORY > 0)
        {
            controller.ConnectQst1210(SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID, qstData.QUEST_ID, SelectQuestMode.Story, qstDiffData.STORY);
            return;
        }

        controller.Playstyleselect.SetActive(true);
        controller.Playstyleselect.GetComponent<PlayStyleSelect>().Init(qstData, qstDiffData);
    }
}
