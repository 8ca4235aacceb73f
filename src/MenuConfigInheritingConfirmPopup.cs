/*
 * Holds the UI parts of the data-inheriting confirmation popup: close and OK buttons, a password
 * input field, and title and body texts.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuConfigInheritingConfirmPopup : PopupBase
{
	// =====================================
	// 変数
	// =====================================
	public bool flagInit = false;

	public Button btnClose;
	public Button btnOk;	// はいボタン

	public InputField passwordInputField;

	public Text txtTitle;
	public Text txtMain;
}
