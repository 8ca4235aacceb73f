/*
 * Response for receiving presents. Its node_data reports a result code, the gift list, the
 * player's card and item data, the amounts received, and two lists of ids.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


[System.Serializable]
public class GFT1210
{

	public NodeHead node_head;
	public NodeDataGFT1210 node_data;
}

[System.Serializable]
public class NodeDataGFT1210
{
	public int result { get; set; }
	public List<PresentData> gift { get; set; }
	public List<UserCardData> user_card_data { get; set; }
	public List<UserItemData> user_item_data { get; set; }
	public Receive receive { get; set; }
	/// <summary>
	/// Present ids listed as received in this request, while error_id lists the ids reported as
	/// failed.
	/// </summary>
	public List<int> receive_id { get; set; }
	public List<int> error_id { get; set; }
	

	/// <summary>
	/// Received amounts per currency type. The card and item entries are untyped object lists, so
	/// callers must cast each entry before use.
	/// </summary>
	public class Receive
	{
		public int shard_to_crystal { get; set; }
		public int crystal { get; set; }
		public int crystal_shard { get; set; }
		public int challenge_ticket { get; set; }
		public int gold { get; set; }
		public int craft_point { get; set; }
		public List<object> card { get; set; }
		public List<object> item { get; set; }
	}

}
