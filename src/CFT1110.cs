/*
 * Serializable container that pairs a NodeHead with a payload holding a result code, a message,
 * card-id and point pairs, and an open and close value.
 */
using System.Collections.Generic;

[System.Serializable]
public class CFT1110
{
	public NodeHead		node_head;
	public NodeDataCFT1110	node_data;
	
}

[System.Serializable]
public class NodeDataCFT1110
{
	public int result { get; set; }
	public string message { get; set; }
	public List<PickupCardData> pickup_card { get; set; }
	
	public long open_date { get; set; }
	public long close_date { get; set; }

	
	public class PickupCardData
	{
		public int card_id;
		public int point;
		
		/// <summary>
		/// Sets both fields to 0, which is already the default for int fields.
		/// </summary>
		public PickupCardData()
		{
			card_id = 0;
			point = 0;
		}
	}

}
