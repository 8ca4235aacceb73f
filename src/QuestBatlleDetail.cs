/*
 * Fills the battle detail modal with a victory condition and one line for each matching battle
 * record, showing a medal for each record whose status is non-zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestBatlleDetail : MonoBehaviour
{
    [SerializeField]
    private Text VictoryConditionsText;
    
    [SerializeField]
    private Text[] BattleRecord;
    
    [SerializeField]
    private Image[] BattleMedal;
    
    public void Init(ChallengeQuestData chlQstData, List<BattleRecordListChallenge> chlBtlRecordLst)
    {
        VictoryConditionsText.text = chlQstData.SUM;
        var chlID = chlQstData.CHALLENGE_ID;
        var qstID = chlQstData.QUEST_ID;
        // Records must match both the challenge ID and the quest ID. Their count must not exceed
        // the BattleRecord and BattleMedal array lengths, and slots past the count keep their
        // previous contents.
        var chlData = chlBtlRecordLst.FindAll(x => x.challenge_id == chlID && x.quest_id == qstID);

        for (var i = 0; i < chlData.Count; i++)
        {
            BattleRecord[i].text = chlData[i].name;
            var flg = chlData[i].status == 0 ? false : true;
            BattleMedal[i].gameObject.SetActive(flg);
        }
    }

    public void Init(QuestDifficulityData qstDiffData, int qstID, List<BattleRecordList> btlRecordLst)
    {

        VictoryConditionsText.text = qstDiffData.SUM;
        // Difficulty ID 1 stands for hard and 0 for normal, following the IsHard flag.
        var diffID = SingletonMonoBehaviour<UserData>.Instance.IsHard ? 1 : 0;
        var data = btlRecordLst.FindAll(x => x.quest_id == qstID && x.difficulty_id == diffID);
        for (var i = 0; i < data.Count; i++)
        {
            BattleRecord[i].text = data[i].name;
            var flg = data[i].status == 0 ? false : true;
            BattleMedal[i].gameObject.SetActive(flg);
        }
    }
}
