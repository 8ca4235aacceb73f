/*
 * Component for one special shop row, holding the item image or card holder, the name, the
 * exchange count and cost texts, and the alert and grayout objects.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuShopSpecialScrollItemPrefab : MonoBehaviour
{
	// =====================================
	// 変数
	// =====================================
	public Button btnSelect;
	public GameObject ItemParent;
	public Image imgItem;
	public GameObject cardObjectParent;

	public Text txtItemName;
	public Text txtItemExchangeCountValue;
	public Text txtItemExchangeResourceName;
	public Text txtItemExchangeResourceValue;

	public GameObject objAlert;
	public GameObject objGrayout;

	/// <summary>
	/// Starts as an empty SPShopData, so reading it before a row is filled does not hit a null
	/// reference.
	/// </summary>
	public NodeDataSHP1110.SPShopData itemData = new NodeDataSHP1110.SPShopData();
}
