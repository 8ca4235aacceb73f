/*
 * Holds the UI parts of the shop purchase popup: close, cancel and OK buttons plus title, crystal
 * and body texts.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuShopBuyPopup : PopupBase
{
	// =====================================
	// 変数
	// =====================================
	public bool flagInit = false;

	public Button btnClose;
	public Button btnCancel;
	public Button btnOk;	// はいボタン

	public Text txtTitle;
	public Text txtCrystal;
	public Text txtMain;
}
