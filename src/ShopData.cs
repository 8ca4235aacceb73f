/*
 * One crystal product entry, with its product id, name, and paid and free amounts.
 */
using UnityEngine;




// 1110, 1111, 1112, 1122 共用クラス
public class ShopData
{
	public string product_id { get; set; }
	public string item_name { get; set; }
	public int num { get; set; }
	public int num_free { get; set; }
}
