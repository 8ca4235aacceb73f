/*
 * One present entry as the present APIs return it: its id, subject and message, the granted item's
 * type, count and id, a status, and two long time values.
 */
using UnityEngine;


// =============================================
// プレゼントデータ
// =============================================
public class PresentData
{
	public int id { get; set; }
	public string subject { get; set; }
	public string message { get; set; }
	public string item_type { get; set; }
	public int item_num { get; set; }
	public int item_id { get; set; }
	public int item_status { get; set; }
	public long close_date { get; set; }
	public long storage_limitation { get; set; }
}
