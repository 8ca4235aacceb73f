using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Holds the UI parts of the shop recovery popup: close, cancel and OK buttons, title and body
/// texts, and before and after values for gems and LP.
/// </summary>
public class MenuShopRecoveryPopup : PopupBase
{
	// =====================================
	// 変数
	// =====================================
	public bool flagInit = false;

	public Button btnClose;
	public Button btnCancel;
	public Button btnOk;	// はいボタン

	public Text txtTitle;
	public Text txtMain;
	public Text txtGemBefore;
	public Text txtGemAfter;
	public Text txtLpBefore;
	public Text txtLpAfter;
}
