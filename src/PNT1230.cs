/*
 * Response for the payment result notification, holding only a result code.
 */
using UnityEngine;
using UnityEngine.UI;


// servipay決済結果通知
[System.Serializable]
public class PNT1230
{
	public NodeHead node_head;
	public NodeDataPNT1230 node_data;
}

[System.Serializable]
public class NodeDataPNT1230
{
	public int result { get; set; }					// 0：正常　1：エラー
}
