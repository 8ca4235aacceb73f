/*
 * Response for the unreceived-present count request: node_data holds a result code and a list of
 * PresentData entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//プレゼント未受取件数情報取得
[System.Serializable]
public class GFT1120
{
	public NodeHead node_head;
	public NodeDataGFT1120 node_data;

}

[System.Serializable]
public class NodeDataGFT1120
{
	public int result { get; set; }
	public List<PresentData> list { get; set; }
}
