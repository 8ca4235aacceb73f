/*
 * Response carrying the player's purchase history as a result code and a list with one entry per
 * purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


//プレイヤー購入履歴取得
[System.Serializable]
public class PNT1120
{
	public NodeHead node_head;
	public NodeDataPNT1120 node_data;
}

[System.Serializable]
public class NodeDataPNT1120
{
	public int result { get; set; }

	public List<purchaseList> list { get; set; }

	public class purchaseList
	{
		/// <summary>
		/// Paid and free crystal counts are kept apart for each purchase, next to a long
		/// purchase_date.
		/// </summary>
		public int crystal { get; set; }
		public int crystal_free { get; set; }
		public long purchase_date { get; set; }
   }
}
