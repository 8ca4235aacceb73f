/*
 * Lists sub-episode entries for the current page, filtered by three genre buttons. Awake caches
 * the button images and wires the clicks. CreateRoot sets the back button and background, resets
 * to all genres and builds the list. Each button press rebuilds it through CreatePickUp.
 * CreatePickUp destroys the old rows and creates one SubEpisodeButton for each memory that has
 * unlocked content, marking the rows that hold unread content ids.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using PrideTor;

public class SubEpisode : MonoBehaviour {
    [SerializeField] Button humanBtn;
    [SerializeField] Button topicBtn;
    [SerializeField] Button otherBtn;
    [SerializeField] GameObject subEpisodeLstItemBase;
    [SerializeField] Image bgImg;
    [SerializeField] GameObject content;
    

    public QuestMainController Questmaincontroller;

    Image humanBtnImg;
    Image topicBtnImg;
    Image otherBtnImg;

    public GameObject subEpisodePopUpBase;
    Color offColor;

    /// <summary>
    /// Genres currently shown; three entries means every genre is shown.
    /// </summary>
    List<string> viewTargetLst = new List<string>(){"PERSON","EVENT","OTHER"};
    List<Image> btnImgLst = new List<Image>();



    // Use this for initialization
    void Awake () {
        humanBtnImg = humanBtn.GetComponent<Image>();
        topicBtnImg = topicBtn.GetComponent<Image>();
        otherBtnImg = otherBtn.GetComponent<Image>();
        btnImgLst.Add(humanBtnImg);
        btnImgLst.Add(topicBtnImg);
        btnImgLst.Add(otherBtnImg);

        humanBtn.onClick.AddListener(() => BtnOnOffChange("PERSON",humanBtnImg));
        topicBtn.onClick.AddListener(() => BtnOnOffChange("EVENT",topicBtnImg));
        otherBtn.onClick.AddListener(() => BtnOnOffChange("OTHER",otherBtnImg));

        // Dim gray for the buttons that are not selected.
        offColor = new Color(94f/255f, 94f/255f, 94f/255f);
	}

    /// <summary>
    /// Example: with all genres shown, tapping EVENT shows only EVENT and grays the other two;
    /// tapping EVENT again restores all three in white.
    /// </summary>
    private void BtnOnOffChange(string target, Image btnImg){
        if(viewTargetLst.Count == 1 && viewTargetLst.Contains(target)){
            for(int cnt=0;cnt <btnImgLst.Count;cnt++){
                btnImgLst[cnt].color = Color.white;
            }
            viewTargetLst.Clear();
            viewTargetLst = new List<string>(){"PERSON","EVENT","OTHER"};

        }else{
            viewTargetLst.Clear();
            viewTargetLst.Add(target);
            for(int cnt=0;cnt <btnImgLst.Count;cnt++){
                btnImgLst[cnt].color = offColor;
            }
            btnImg.color = Color.white;
        }
        CreatePickUp(viewTargetLst);
    }

    public void CreateRoot(){
        Questmaincontroller.SetBackBtnType(BackBtnType.SubEpisode);

        bgImg.sprite = Questmaincontroller.GetPageMapDataDic[Questmaincontroller.NowPageID].GetMapSprite;
        bgImg.SetNativeSize();
        // Places the background at x = 320, half of 640.
        bgImg.transform.localPosition = new Vector3( 640f/2f, 0f);
        viewTargetLst = new List<string>(){"PERSON","EVENT","OTHER"};
        for(int cnt=0;cnt <btnImgLst.Count;cnt++){
            btnImgLst[cnt].color = Color.white;
        }
        CreatePickUp(viewTargetLst);
    }

    private void ClearContentNode(){
        foreach (Transform child in content.gameObject.transform) {
            GameObject.Destroy(child.gameObject);
        }
    }
    private List<MemoryWorldData> CreateMemWorldDataLst(List<string> targetLst){
        List<MemoryWorldData> rtn = new List<MemoryWorldData>();

        // Three or more targets means all genres, so the whole MemoryWorld list is used without
        // filtering.
        if(targetLst.Count >= 3){
            rtn = WORLDMEMORYSTATUS.MemoryWorld;
        }else{
            for(int cnt = 0 ; cnt <targetLst.Count ; cnt++){
                // Matches for each genre are appended in the order the genres appear in the target
                // list.
                List<MemoryWorldData> tmpData = WORLDMEMORYSTATUS.MemoryWorld.FindAll(data => data.genre_type == targetLst[cnt]);
                    if(tmpData != null){
                    rtn.AddRange(tmpData);
                }
            }
        }
        return rtn;
    }

    /// <summary>
    /// Any other genre maps to NODATA, which SubEpisodeButton treats as having no title and not
    /// clickable.
    /// </summary>
    private SubEpisodeModeType GetModeType(string type){
        switch(type){
            case "EVENT":
            return SubEpisodeModeType.EPISODE_CURRENTEVENTS;
            
            case "PERSON":
            return SubEpisodeModeType.EPISODE_CHARACTER;
            
            case "OTHER":
            return SubEpisodeModeType.EPISODE_OTHER;
            
            default:
            return SubEpisodeModeType.NODATA;
        }
    }

    private void CreatePickUp(List<string> targetLst){
        ClearContentNode();
        List<MemoryWorldData> usedata = CreateMemWorldDataLst(targetLst);
            // An empty result leaves the content empty after clearing.
            if(usedata.Count <= 0 ) return;
        // Sorts ascending by memory_id, so rows appear in memory order.
        usedata.Sort((a,b) => (a.memory_id - b.memory_id));

        for(int cnt = 0 ; cnt < usedata.Count ; cnt ++){
            // Content is unlocked when open_quest_id is at or below the normal-mode ClearQuestID.
            // A memory with no unlocked content gets no row.
            List<MemoryWorldContentData> tmpdata = WORLDMEMORYCONTENTSTATUS.MemoryWorldContent.FindAll(x => x.memory_id == usedata[cnt].memory_id && x.open_quest_id <=SingletonMonoBehaviour<UserData>.Instance.ClearQuestID);
            if(tmpdata.Count <=0) continue;

            GameObject subEpisodeLstItem = Instantiate(subEpisodeLstItemBase);
            subEpisodeLstItem.transform.SetParent(content.transform, false);

            SubEpisodeButton tmpS = subEpisodeLstItem.GetComponent<SubEpisodeButton>();

            tmpS.NewReadList.Clear();

            SubEpisodeModeType type = GetModeType(usedata[cnt].genre_type);
            bool iSNew = false;
            List<int> ContentIDLst = new List<int>();
            for(int info = 0 ; info < tmpdata.Count ; info ++){
                ContentIDLst.Add(tmpdata[info].content_id);
            }
            // Every unlocked content id found in the controller's unread list goes into the row's
            // NewReadList and marks the row as NEW.
            if(Questmaincontroller.SubQuestUnReadList.Count > 0){
                for(int i = 0 ; i < ContentIDLst.Count ; i ++){
                    if(Questmaincontroller.SubQuestUnReadList.Contains(ContentIDLst[i])){
                        iSNew = true;
                        tmpS.NewReadList.Add(ContentIDLst[i]);
                    }
                }
            }


            // Example: name "A" with details "x" and "y" gives "A<br>x<br>y"; SubEpisodePopup
            // later takes the first line as the title.
            string appearString = usedata[cnt].memory_name + @"<br>";
            for(int info = 0 ; info < tmpdata.Count ; info ++){
                appearString += tmpdata[info].content_detail;
                if(info < (tmpdata.Count -1)){appearString += "<br>";}
            }
            // This back-reference lets the row open the popup prefab and reach the controller's
            // unread list.
            tmpS.Subepisode = this;
            tmpS.Init(type, usedata[cnt].memory_name, iSNew, appearString);
        }
        
    
    }

}
