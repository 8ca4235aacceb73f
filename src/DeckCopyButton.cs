/*
 * Decides which popup the copy button opens from the number of cached decks.
 */
using PrideTor;

using UnityEngine.UI;
using UnityEngine;

public class DeckCopyButton : MonoBehaviour
{
    public GameObject Grayout;

    public GameObject DeckCopyCheckPopup;
    public GameObject DeckMaxPopup;

    public Button ThisButton;

    // Use this for initialization
    void Start()
    {
    }

    //コピーボタン処理
    public void OnClickCopyButton()
    {
        // Only counts above four open a popup: exactly sixteen decks shows DeckMaxPopup, and any
        // other such count shows DeckCopyCheckPopup.
        if (!(SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Count > 4))
        {

        }
        else if (SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Count == 16)
        {
            DeckMaxPopup.SetActive(true);
        }
        else
        {
            DeckCopyCheckPopup.SetActive(true);
        }
    }
}
