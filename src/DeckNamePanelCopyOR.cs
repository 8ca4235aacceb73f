/*
 * One row of the copy-source list. Clicking it asks for confirmation, takes an unused deck id from
 * Deckunitcontroller2 and sends dec1220 to copy DeckID into that id. On success the cached deck
 * list is rebuilt from the reply, the menu and copy popup close and the deck list is redrawn.
 * DeckMenuModal sets the ids, links and texts before showing the row.
 */
using PrideTor;

using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class DeckNamePanelCopyOR : MonoBehaviour
{
    public Text DeckName;
    public DeckMenuModal menuModal { get; set; }
    public int DeckID;
    public Image LeaderGraphic;

    public DeckUnitController2 Deckunitcontroller2;
    public CopyOriginPopup Copyoriginpopup;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClickThisPanel()
    {
        ModalWindow.ModalOkCancel("コピー確認", DeckName.text + "を\nコピーしますか？",
            () =>
            {
                // The destination id is fetched only when OK is pressed, so it reflects the slots
                // at that moment; cancel does nothing.
                var deckID = Deckunitcontroller2.GetUnusedDeckID();
                DuplicateDeck(DeckID, deckID);
            }, null
        );
    }

    //デッキ複製処理
    public void DuplicateDeck(int originaldeckID, int copydeckID)
    {
        Dec1220Done(originaldeckID, copydeckID);
    }

    void Dec1220Done(int originaldeckID, int copydeckID)
    {
        Debug.Log("Dec1220 Done!!");
        var node_param = new Dictionary<string, object>()
                    {
                        {"code", "dec1220"},
                        { "src_deck_id", originaldeckID},
                        { "dst_deck_id", copydeckID }
                    };
        var send_parameters = new Dictionary<string, object>() { { "node_param", node_param } };
        // The reply is read as NodeDataDEC1240, the same type the delete request uses, and only
        // user_deck_data is taken from it; unlike delete, NowSelectDeckID is left unchanged.
        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataDEC1240>(ConnectionCode.dec1220, send_parameters,
            Success =>
            {
                SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
                var node = Success as NodeDataDEC1240;
                // The list is cleared and refilled with new UserDeckData objects built field by
                // field, so the cached list instance itself stays the same.
                SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Clear();
                for (int i = 0; i < node.user_deck_data.Count; ++i)
                {
                    var deckdata = new UserDeckData
                    {
                        deck_id = node.user_deck_data[i].deck_id,
                        deck_name = node.user_deck_data[i].deck_name,
                        deck_type = node.user_deck_data[i].deck_type,
                        job_id = node.user_deck_data[i].job_id,
                        card_map = node.user_deck_data[i].card_map,
                        leader_id = node.user_deck_data[i].leader_id
                    };
                    SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Add(deckdata);
                }

                menuModal.OnClickCloseButton();
                Copyoriginpopup.OnClickCloseButton();
                Deckunitcontroller2.ShowDeckList();
            }, true);
    }
}
