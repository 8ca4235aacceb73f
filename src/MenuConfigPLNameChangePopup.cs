/*
 * Holds the UI parts of the player-name change popup: close and OK buttons, a name input field,
 * and title and body texts.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuConfigPLNameChangePopup : PopupBase
{
	// =====================================
	// 変数
	// =====================================
	public bool flagInit = false;

	public Button btnClose;
	public Button btnOk;	// はいボタン

	public InputField nameInputField;

	public Text txtTitle;
	public Text txtMain;
}
