/*
 * Component for one row of the purchase-log top list.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuPurchaselogTopScrollItemPrefab : MonoBehaviour
{
	// =====================================
	// 変数
	// =====================================
	public Button btnSelect;
	public Text txtDate;

	/// <summary>
	/// The row's date and its list index are kept beside its select button.
	/// </summary>
	public System.DateTime dateTime;
	public int listNumber;
}
