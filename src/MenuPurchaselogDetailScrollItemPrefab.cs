/*
 * Component for one purchase-log detail row, holding its name and date texts.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuPurchaselogDetailScrollItemPrefab : MonoBehaviour
{
	// =====================================
	// 変数
	// =====================================
	public Text txtName;
	public Text txtDate;
}
