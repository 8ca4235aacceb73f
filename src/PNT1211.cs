/*
 * Response for the Android free gem present, carrying only a result code.
 */
using UnityEngine;
using UnityEngine.UI;


//Android用ジェム無償３個プレゼント
[System.Serializable]
public class PNT1211
{
	public NodeHead node_head;
	public NodeDataPNT1211 node_data;
}

[System.Serializable]
public class NodeDataPNT1211
{
	public int result { get; set; }					// 0：正常　1：エラー
}
