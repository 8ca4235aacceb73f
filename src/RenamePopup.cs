/*
 * Deck rename popup: OK sends dec1230 with DeckID and the typed name. A result of 1 stores the
 * returned deck list and displayed deck in UserData, refreshes the deck list, closes the deck menu
 * and then itself. Any other result shows an error and leaves the popup open so the name can be
 * typed again.
 */
using PrideTor;

using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

//デッキ名変更ポップアップ
public class RenamePopup : MonoBehaviour
{
    public Text DeckNameOrigin;
    /// <summary>
    /// Write-only: assigning it shows the current deck name in DeckNameOrigin, and there is no
    /// getter.
    /// </summary>
    public string NameOrigin
    {
        set
        {
            DeckNameOrigin.text = value;
        }
    }

    public InputField DeckNameInput;

    public int DeckID;
    public JOB_TYPE Jobtype;

    /// <summary>
    /// Both must be set before OK, since a successful reply calls Deckunitcontroller2 and
    /// menuModal.
    /// </summary>
    public DeckUnitController2 Deckunitcontroller2 { get; set; }
    public DeckMenuModal menuModal { get; set; }

    //OKボタン処理
    public void OnClickOKButton()
    {
        Dec1230Done(DeckID, DeckNameInput.text);
    }

    //リターンボタン処理
    public void OnClickNoButton()
    {
        ModalWindow.SetClose(gameObject);
    }

    void Dec1230Done(int deckid, string deckname)
    {
        Debug.Log("Dec1230 Done!!");
        var node_param = new Dictionary<string, object>()
                    {
                        {"code", "dec1230"},
                        { "deck_id", deckid},
                        { "name", deckname }
                    };
        var send_parameters = new Dictionary<string, object>() { { "node_param", node_param } };
        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataDEC1240>(ConnectionCode.dec1230, send_parameters,
            Success =>
            {
                // 3 = the name was refused; the popup stays open.
                if (Success.result != 1)
                {
                    ModalWindow.ModalOk("デッキ名変更エラー", "デッキ名を入力してください");
                    return;
                }
                // UserData is updated first, so anything ShowDeckList reads from UserData already
                // holds the reply.
                SingletonMonoBehaviour<UserData>.Instance.Userdeckdata = Success.user_deck_data;
                SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID = Success.deck_display;
                Deckunitcontroller2.ShowDeckList();
                menuModal.OnClickCloseButton();
                ModalWindow.SetClose(gameObject);
            }, true);
    }
}
