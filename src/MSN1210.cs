/*
 * Holds a result code, a UserMissionData list, a clear count and a RewardData list, plus one
 * separate reward given as a type, id, count and status. RewardData has the same four members as
 * RewardDefault.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class NodeDataMSN1210
{
	public int result { get; set; }

	public List<UserMissionData> user_mission_data { get; set; }

	public int user_mission_clear_num { get; set; }

	public List<RewardData> reward_data { get; set; }

	public string reward_type { get; set; }

	public int reward_id { get; set; }

	public int reward_count { get; set; }

	public int reward_status { get; set; }
}

[Serializable]
public class RewardData
{
	public string type { get; set; }

	public int id { get; set; }

	public int num { get; set; }

	public int status { get; set; }
}
