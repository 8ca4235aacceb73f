/*
 * Component for one normal shop row, showing a product's name and price.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;



public class MenuShopNormalScrollItemPrefab : MonoBehaviour
{
	// =====================================
	// 変数
	// =====================================
	public Text txtProductName;
	public Text txtPrice;
	public Button btnSelect;

	/// <summary>
	/// The Unity IAP Product that this row stands for.
	/// </summary>
	public Product product;
}
