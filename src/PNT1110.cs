/*
 * Response for the request that grants free gems when the tutorial is decided: node_data returns a
 * result and a list of ShopData entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


//チュートリアル決定時ジェム無償３個プレゼント
[System.Serializable]
public class PNT1110
{
	public NodeHead node_head;
	public NodeDataPNT1110 node_data;
}

[System.Serializable]
public class NodeDataPNT1110
{
	public int result { get; set; }					// 0：正常　1：エラー
	public List<ShopData> price { get; set; }			// クリスタル購入リスト
}
