/*
 * Exposes public references to close, login and registration buttons, title and main texts, and a
 * flagInit value.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuConfigCoopPopup : PopupBase
{
    // Variables.
    public Button btnClose;
    public Button btnLogin;
    public Button btnRegistration;
    public Text txtTitle;
    public Text txtMain;

    public bool flagInit;
}
