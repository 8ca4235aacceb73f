/*
 * Holds the UI parts of the present-receive popup: close and OK buttons plus title and body texts.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuPresentReceivePopup : PopupBase
{
	// =====================================
	// 変数
	// =====================================
	public bool flagInit = false;

	public Button btnClose;
	public Button btnOk;	// はいボタン

	public Text txtTitle;
	public Text txtMain;
}
