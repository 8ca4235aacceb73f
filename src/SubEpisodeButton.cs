/*
 * Represents one row of the sub-episode list, showing a title and a NEW mark. A click opens a
 * popup with the stored text. On the first open of a NEW row, it sends a mem1210 request with the
 * NewReadList ids. On success it replaces the controller's unread list with the one the server
 * returns. Subepisode must be set before the row is clicked.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using PrideTor;

public class SubEpisodeButton : MonoBehaviour {
    [SerializeField] Text Title;
    [SerializeField] GameObject NewLogo;
    [SerializeField] Button subEpisodeBtn;
    SubEpisodeModeType Modetype;


    public SubEpisode Subepisode;
    string AppearText;

    public List<int> NewReadList = new List<int>();
	
    void Awake () {
        subEpisodeBtn.onClick.AddListener(PushEpisodeBtn);
	}

    public void Init(SubEpisodeModeType modetype, string title, bool isnew,string text){
        Modetype = modetype;
        // For NODATA the prefab's title text is left unchanged.
        if(Modetype != SubEpisodeModeType.NODATA){       
            Title.text = title;
        }
        if(isnew){
            NewLogo.SetActive(true);
        }else{
            NewLogo.SetActive(false);
        }
               
        AppearText = text;
        
        
    }

    private void PushEpisodeBtn(){
        if(Modetype != SubEpisodeModeType.NODATA){
            OpenEpisode();
        }
    }


    private void OpenEpisode(){
         
        GameObject subEpisodePopup = ModalWindow.ModalObject(Subepisode.subEpisodePopUpBase, "Modal BG", "Modal Main", "Btn Close",null);
        subEpisodePopup.GetComponent<SubEpisodePopup>().Init(AppearText);

        // Hiding the NEW mark before the request means a second click only reopens the popup and
        // does not send again.
        if(NewLogo.activeSelf){
            NewLogo.SetActive(false);
            Mem1210Done();
        }
    }

    private void Mem1210Done(){
        Debug.Log("Mem1210 Done!");
        List<object> sendMemoryReadLst = new List<object>();
        for(int i = 0 ; i < NewReadList.Count ; i ++){
            // Each read entry is sent as a dictionary holding one content_id.
            sendMemoryReadLst.Add(new Dictionary<string, object>(){
                {"content_id", NewReadList[i]}
            });
        }

        Dictionary<string, object> Node = new Dictionary<string, object>(){
            {"code", "mem1210"},
            {"qid", SingletonMonoBehaviour<UserData>.Instance.QID_OR},
            {"sid", EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey)},
            {"guid", SingletonMonoBehaviour<UserData>.Instance.UserID},
            {"lid", SingletonMonoBehaviour<UserData>.Instance.LoginID},
            {"memory_read_list",sendMemoryReadLst}

        };
        Dictionary<string, object> Request = new Dictionary<string, object>(){
            {"node_param", Node}
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataMem1210>(ConnectionCode.mem1210, Request,
            (NodeDataMem1210 Success) =>{
                // QID_OR is incremented only in the success callback.
                SingletonMonoBehaviour<UserData>.Instance.QID_OR ++;
                // The unread list is rebuilt entirely from the response rather than only having
                // the read ids removed.
                Subepisode.Questmaincontroller.SubQuestUnReadList.Clear();
                for(int i = 0 ; i < Success.memory_unread_list.Count ; i ++){
                    Subepisode.Questmaincontroller.SubQuestUnReadList.Add(Success.memory_unread_list[i].content_id);
                }
            }
        );
    }

    

}
