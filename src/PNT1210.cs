/*
 * Response for the tutorial-time free gem present, carrying only a result code.
 */
using UnityEngine;
using UnityEngine.UI;


//チュートリアル決定時ジェム無償３個プレゼント
[System.Serializable]
public class PNT1210
{
	public NodeHead node_head;
	public NodeDataPNT1210 node_data;
}

[System.Serializable]
public class NodeDataPNT1210
{
	public int result { get; set; }					// 0：正常　1：エラー
}
