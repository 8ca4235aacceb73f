/// <summary>
/// 全レスポンス共通の node_head (プレイヤーの資源と状態)
/// </summary>
public class NodeHead
{
	/// <summary>
	/// Only time and did are strings; every other member, flags such as maintenance and agreement
	/// included, is an int.
	/// </summary>
	public string time { get; set; }

	public string did { get; set; }

	public int appli { get; set; }

	public int resource { get; set; }

	public int m_status { get; set; }

	public int agreement { get; set; }

	public int help { get; set; }

	public int maintenance { get; set; }

	public int battle_type { get; set; }

	public int battle_scene { get; set; }

	/// <summary>
	/// Nothing here ties action_point to its max or its gain time; any refill or cap is left to the
	/// code that reads these values.
	/// </summary>
	public int action_point { get; set; }

	public int action_point_max { get; set; }

	public int action_point_gain_time { get; set; }

	public int crystal { get; set; }

	public int crystal_free { get; set; }

	public int gold { get; set; }

	public int craft_point { get; set; }
}
