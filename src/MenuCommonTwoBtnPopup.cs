/*
 * Exposes public references to close, cancel and OK buttons, title and main texts, and a flagInit
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuCommonTwoBtnPopup : PopupBase
{
    // Variables.
    public Button btnClose;
    public Button btnCancel;
    public Button btnOk;
    public Text txtTitle;
    public Text txtMain;
    public bool flagInit;
}
