/*
 * Serializable envelope pairing a NodeHead with a payload of a result code, a gold amount, and
 * lists of both UserCardData and UserItemData.
 */
using System.Collections.Generic;

[System.Serializable]
public class CRD1220{
	public NodeHead		node_head;
	public NodeDataCRD1220	node_data;
}

[System.Serializable]
public class NodeDataCRD1220{
	public int result { get; set; }
	public int gold { get; set; }
	public List<UserCardData> user_card_data { get; set; }
	public List<UserItemData> user_item_data { get; set; }
}
