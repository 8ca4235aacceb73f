/*
 * Serializable envelope pairing a NodeHead with a payload of a result code and a list of
 * UserItemData.
 */
using System.Collections.Generic;

[System.Serializable]
public class ITM1210{
	public NodeHead		node_head;
	public NodeDataITM1210	node_data;
}

[System.Serializable]
public class NodeDataITM1210{
	public int result { get; set; }
	public List<UserItemData> user_item_data { get; set; }
}
