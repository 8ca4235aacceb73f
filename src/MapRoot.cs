/*
 * Builds the quest map's stage markers under a content object. It takes the next quest to play
 * from the player's cleared quest ID for the current difficulty and collects every quest up to it.
 * It then places one deactivated MapParts copy for each page that has such a quest. Earlier
 * markers are destroyed first, and endCallBack runs only when the collected quest list is not
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapRoot : MonoBehaviour
{
    [SerializeField]
    private MapParts mapParts;

    [SerializeField]
    private GameObject Content;

    public QuestMainController Questmaincontroller;

    //マップの親オブジェクトを返す
    public GameObject GetContent
    {
        get
        {
            return Content;
        }
    }

    //マップデータを作成する
    public void CreateMapData(System.Action endCallBack)
    {
        //前回作成分を削除
        DeleteMapData();

        //クリア情報から現在のクエストIDを見てデータを作成していく
        int qstID = 0;
        if (SingletonMonoBehaviour<UserData>.Instance.IsHard)
        {
            // The next quest is one past the last cleared one: a cleared hard ID of 5 gives 6, and
            // quests 1 to 6 are gathered.
            qstID = SingletonMonoBehaviour<UserData>.Instance.ClearQuestIDHard + 1;
        }
        else
        {
            qstID = SingletonMonoBehaviour<UserData>.Instance.ClearQuestID + 1;
        }

        List<QuestData> qstDataLst = this.GetQstDataLst(qstID);
        if (qstDataLst.Count <= 0)
        {
            //ページの一番最後をクリアした場合に次のページが表示されない為
            qstDataLst = this.GetQstDataLst(qstID - 1);
        }
        if (qstDataLst.Count <= 0)
        {
            // Returning here skips endCallBack, so a caller waiting on it gets no signal when
            // nothing can be built.
            return;
        }

        int targetPageID = qstDataLst[qstDataLst.Count - 1].PAGE_ID;
        for (int i = 1; i <= targetPageID; i++)
        {
            //pageIDつまりステージ毎にマークを置いていく
            QuestData qstData = qstDataLst.FindLast(data => data.PAGE_ID == i && data.QUEST_ID <= qstID);
            if (qstData == null)
            {
                continue;
            }

            RectTransform mapPartsObj = Instantiate(mapParts.transform) as RectTransform;
            // Passing false keeps the prefab's local layout instead of its world position under
            // the new parent.
            mapPartsObj.SetParent(Content.transform, false);
            MapParts mp = mapPartsObj.GetComponent<MapParts>();

            mp.Questmaincontroller = Questmaincontroller;

            mp.Init(qstData, this);
            mp.gameObject.SetActive(false);
        }

        if (endCallBack != null)
        {
            endCallBack();
        }
    }

    //表示するクエストまでのクエストデータリストを取得する
    List<QuestData> GetQstDataLst(int qstID)
    {
        List<QuestData> qstDataLst = new List<QuestData>();

        foreach (QuestData data in QUESTSTATUS.QuestDic.Values)
        {
            // The loop stops at the first quest past qstID, so QuestDic must enumerate in
            // ascending QUEST_ID order or later eligible quests are missed.
            if (qstID >= data.QUEST_ID)
            {
                qstDataLst.Add(data);
            }
            else
            {
                break;
            }
        }

        return qstDataLst;
    }

    //作成したデータを削除する
    void DeleteMapData()
    {
        foreach(Transform childTr in Content.transform)
        {
            // Destroy takes effect at the end of the frame, so the old markers still sit under
            // Content while the new ones are added in the same call.
            Destroy(childTr.gameObject);
        }
    }
}
