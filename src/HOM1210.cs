/*
 * Holds a result code, a UserMissionData list, a clear count and a BannerData list. Each
 * UserMissionData row gives a mission's id, name, group and summary text, plus the numbers bias,
 * num and achieved, a category, and one reward given as a type, count, id and status.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class NodeDataHOM1210
{
	public int result { get; set; }

	public List<UserMissionData> user_mission_data { get; set; }

	public int user_mission_clear_num { get; set; }

	public List<BannerData> banner_data { get; set; }
}

[Serializable]
public class UserMissionData
{
	public int mission_id { get; set; }

	public string name { get; set; }

	public string mission_group { get; set; }

	public string sum { get; set; }

	public int bias { get; set; }

	public int num { get; set; }

	public int achieved { get; set; }

	public string category { get; set; }

	public string reward_type { get; set; }

	public int reward_count { get; set; }

	public int reward_id { get; set; }

	public int reward_status { get; set; }
}
