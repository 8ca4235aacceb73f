/*
 * Asks the player to confirm deleting one deck and, on yes, sends the dec1240 request with the
 * session and user identifiers plus DeckID. The opener must set DeckID, DeckName_OR, menuModal and
 * Deckunitcontroller2 first, since the request and its success callback use them.
 */
using PrideTor;

using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

//削除確認ポップアップ
public class DeckDeleteCheckPopup : MonoBehaviour
{
    public Text DeckName;
    /// <summary>
    /// Write-only; setting it copies the value into the DeckName label, which OnClickYESButton
    /// later reads back.
    /// </summary>
    public string DeckName_OR
    {
        set
        {
            DeckName.text = value;
        }
    }

    public Image LeaderImage;
    public DeckMenuModal menuModal { get; set; }

    public int DeckID;

    public DeckUnitController2 Deckunitcontroller2;
    public GameObject DeckDeleteCheckPopupBG;

    //OKボタン処理
    public void OnClickYESButton()
    {
        DeckDeleteDone(DeckID, DeckName.text);
    }

    //リターンボタン処理
    public void OnClickNoButton()
    {
        ModalWindow.SetClose(gameObject);
    }

    public void DeckDeleteDone(int deckid, string deckname)
    {
        Dec1240Done(deckid, deckname);
    }

    void Dec1240Done(int deckid, string deckname)
    {
        Debug.Log("Dec1240 Done!!");
        var node_param = new Dictionary<string, object>()
                    {
                        {"code", "dec1240"},
                        {"sid", EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey)},
                        { "guid", SingletonMonoBehaviour<UserData>.Instance.UserID },
                        { "lid", SingletonMonoBehaviour<UserData>.Instance.LoginID },
                        { "qid", SingletonMonoBehaviour<UserData>.Instance.QID_OR },
                        { "deck_id", deckid}
                    };
        var send_parameters = new Dictionary<string, object>() { { "node_param", node_param } };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataDEC1240>(ConnectionCode.dec1240, send_parameters,
            Success =>
            {
                // Each successful reply advances QID_OR, the value this request sends as qid.
                SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
                var node = Success as NodeDataDEC1240;
                // The reply replaces the cached deck list and selected deck id before ShowDeckList
                // redraws, so the list reflects the deletion; only then do the menu modal and this
                // popup close.
                SingletonMonoBehaviour<UserData>.Instance.Userdeckdata = node.user_deck_data;
                SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID = node.deck_display;
                Deckunitcontroller2.ShowDeckList();
                menuModal.OnClickCloseButton();

                ModalWindow.SetClose(gameObject);
            },
            Failure =>
            {
                var node = Failure as NodeError;
                // An error whose first code is -44 sends the player back to the title scene; other
                // failures leave the popup open.
                if (node.code[0] == -44)
                {
                    SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE, true);
                }

            });
    }
}
