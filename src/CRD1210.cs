/*
 * Serializable envelope pairing a NodeHead with a payload of a result code, a gold amount and a
 * list of UserCardData.
 */
using System.Collections.Generic;

[System.Serializable]
public class CRD1210{
	public NodeHead		node_head;
	public NodeDataCRD1210	node_data;
	
}
[System.Serializable]
public class NodeDataCRD1210{
	public int result { get; set; }
	public int gold { get; set; }
	public List<UserCardData> user_card_data { get; set; }

}
