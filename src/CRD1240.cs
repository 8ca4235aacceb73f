/*
 * Serializable envelope pairing a NodeHead with a payload that holds only a result code and a list
 * of UserCardData.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class CRD1240
{
	public NodeHead		node_head;
	public NodeDataCRD1240	node_data;
}
[Serializable]
public class NodeDataCRD1240
{
	public int result { get; set; }
	public List<UserCardData> user_card_data { get; set; }
}
