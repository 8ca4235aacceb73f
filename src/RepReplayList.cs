using System;
using System.Collections.Generic;

/// <summary>
/// One replay; home_group is the viewing side's group and home_player its index in that group's player_list.
/// </summary>
[Serializable]
public class RepReplayList
{
	public int replay_id { get; set; }

	public int battle_type { get; set; }

	public int home_group { get; set; }

	public int home_player { get; set; }

	public int winner { get; set; }

	public string start_date { get; set; }

	public int view_count { get; set; }

	public List<RepGroupList> group_list { get; set; }
}
