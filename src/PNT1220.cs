/*
 * Response for the payment pre-result notification, holding only a result code.
 */
using UnityEngine;
using UnityEngine.UI;


// servipay決済前結果通知
[System.Serializable]
public class PNT1220
{
	public NodeHead node_head;
	public NodeDataPNT1220 node_data;
}

[System.Serializable]
public class NodeDataPNT1220
{
	public int result { get; set; }					// 0：正常　1：エラー
}
