/*
 * Response for a special shop request, whose node_data carries only a result code.
 */
using UnityEngine;
using UnityEngine.UI;


//スペシャルショップ内容取得
[System.Serializable]
public class SHP1210
{
	public NodeHead node_head;
	public NodeDataSHP1210 node_data;
}

[System.Serializable]
public class NodeDataSHP1210
{
	public int result { get; set; }
}
