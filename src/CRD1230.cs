/*
 * Serializable envelope pairing a NodeHead with a payload of a result code, gold and craft point
 * amounts, and a list of UserCardData.
 */
using System.Collections.Generic;

[System.Serializable]
public class CRD1230{
	public NodeHead		node_head;
	public NodeDataCRD1230	node_data;
}

[System.Serializable]
public class NodeDataCRD1230{
	public int result { get; set; }
	public int gold { get; set; }
	public int craft_point { get; set; }
	public List<UserCardData> user_card_data { get; set; }
}
