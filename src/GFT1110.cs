/*
 * Response for the present-list request: node_data carries a result code and the list of
 * PresentData entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//プレゼント一覧情報取得
[System.Serializable]
public class GFT1110
{
	public NodeHead node_head;
	public NodeDataGFT1110 node_data;

}

[System.Serializable]
public class NodeDataGFT1110
{
	public int result { get; set; }
	public List<PresentData> list { get; set; }
}
