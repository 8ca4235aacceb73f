/*
 * Exposes public references to close and OK buttons, title and main texts, and a flagInit value.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuCommonOneBtnPopup : PopupBase
{
    // Variables.
    public Button btnClose;
    public Button btnOk;
    public Text txtTitle;
    public Text txtMain;

    public bool flagInit;
}
