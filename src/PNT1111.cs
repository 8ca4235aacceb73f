/*
 * Response for the bulk grant of free stones, shaped like PNT1110 with a result code and a
 * ShopData price list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


//無償石一括付与
[System.Serializable]
public class PNT1111
{
	public NodeHead node_head;
	public NodeDataPNT1111 node_data;
}

[System.Serializable]
public class NodeDataPNT1111
{
	public int result { get; set; }					// 0：正常　1：エラー
	public List<ShopData> price { get; set; }			// クリスタル購入リスト
}
