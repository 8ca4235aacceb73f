/*
 * Builds the episode list for one map symbol. It filters quest rows and difficulty rows by symbol
 * and by the player's progress in the current mode, sorts both newest first, and passes them to
 * EpisodeSelect. The controller passed to Init also receives the back-button type, the header and
 * the page id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class StoryCheck : MonoBehaviour {
    [SerializeField] Text AreaName;
    [SerializeField] EpisodeSelect Episodeselect;
    [SerializeField] Text DifficulityText;

    private QuestMainController controller;
    
    List<QuestData> qstDataLst = new List<QuestData>();
    List<QuestDifficulityData> qstDiffDataLst = new List<QuestDifficulityData>();

    public void Init(int symbleID, QuestMainController qstController){
        controller = qstController;
        controller.SetBackBtnType(BackBtnType.QuestSelect);
        controller.GetHeader.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);

        // Both lists must be filled before the next line reads qstDataLst[0], which throws if no
        // quest matches. After sorting, index 0 is the highest unlocked QUEST_ID.
        CrerateQstDataLst(symbleID);
        CreateQstDiffDataLst(symbleID);

        controller.NowPageID = qstDataLst[0].PAGE_ID;
        DifficulityText.text = SingletonMonoBehaviour<UserData>.Instance.IsHard ? "Hard" : "Normal";
        AreaName.text = MAPSTATUS.MapDic[symbleID].NAME;

        Episodeselect.SetController = controller;
        Episodeselect.Init(qstDataLst.ToArray(), qstDiffDataLst.ToArray());
    }

    private void CreateQstDiffDataLst(int symbleID){
        qstDiffDataLst.Clear();
        foreach(QuestDifficulityData qd in QUESTDIFFICULITYSTATUS.QuestDic.Values){
            int clearQuestNum = 0;
            int difficulityID = 0;
            if(SingletonMonoBehaviour<UserData>.Instance.IsHard){
                // The +1 lets the next uncleared quest appear: with ClearQuestID 4, quests up to 5
                // are included.
                clearQuestNum = SingletonMonoBehaviour<UserData>.Instance.ClearQuestIDHard + 1;
                difficulityID = 1;
            }
            else {
                clearQuestNum = SingletonMonoBehaviour<UserData>.Instance.ClearQuestID + 1;
                difficulityID = 0;
            }

            // DIFFICULITY_ID 1 is matched in hard mode and 0 otherwise.
            if(qd.SYMBOL_ID == symbleID && qd.DIFFICULITY_ID == difficulityID && qd.QUEST_ID <= clearQuestNum){
                qstDiffDataLst.Add(qd);
            }
        }
        // Sorts descending by QUEST_ID, so the newest quests come first.
        qstDiffDataLst.Sort((a,b) => {return (b.QUEST_ID)-(a.QUEST_ID);});
    }
    private void CrerateQstDataLst(int symbleID){
        qstDataLst.Clear();
        foreach(QuestData qd in QUESTSTATUS.QuestDic.Values){
            int clearQuestNum = 0;
            if(SingletonMonoBehaviour<UserData>.Instance.IsHard)
                clearQuestNum = SingletonMonoBehaviour<UserData>.Instance.ClearQuestIDHard + 1;
            else
                clearQuestNum = SingletonMonoBehaviour<UserData>.Instance.ClearQuestID + 1;

            // Quest rows are filtered by symbol and progress only; IsHard affects the progress
            // threshold, not which rows match.
            if(qd.SYMBOL_ID == symbleID && qd.QUEST_ID <= clearQuestNum){
                qstDataLst.Add(qd);
            }
        }
        qstDataLst.Sort((a,b) => {return (b.QUEST_ID)-(a.QUEST_ID);});
    }
}
