/*
 * Exposes public references to close and OK buttons, title, main and announce texts, and a
 * flagInit value.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuConfigInheritingCompletePopup : PopupBase
{
    public Button btnClose;
    public Button btnOk;
    public Text txtTitle;
    public Text txtMain;
    public Text txtAnnounce;
    public bool flagInit;
}
