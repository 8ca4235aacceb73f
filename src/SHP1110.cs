/*
 * Response for the special shop content request. node_data gives the shop's name, message and
 * image, along with its list of exchange entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


//スペシャルショップ内容取得
[System.Serializable]
public class SHP1110
{
	public NodeHead node_head;
	public NodeDataSHP1110 node_data;
}

[System.Serializable]
public class NodeDataSHP1110
{
	public int result { get; set; }
	public string name { get; set; }
	public string message { get; set; }
	public string image { get; set; }
	public List<SPShopData> item_list { get; set; }

	/// <summary>
	/// Describes one exchange as a trade side and a reward side, each given by a type string, a
	/// count and an id. The limit, num and reward_status values are kept beside them.
	/// </summary>
	public class SPShopData
	{
		public int spshop_id { get; set; }
		public int object_id { get; set; }
		public int limit { get; set; }
		public int num { get; set; }
		public string trade_type { get; set; }
		public int trade_count { get; set; }
		public int trade_id { get; set; }
		public string reward_type { get; set; }
		public int reward_count { get; set; }
		public int reward_id { get; set; }
		public int reward_status { get; set; }
   }

}
