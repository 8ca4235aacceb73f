/*
 * Defines the shape of a data record that carries a result code, event_status, grade, point,
 * point_l, ranking, open and close dates, and a reward tree. Reward groups RewardDefault lists
 * directly and through GradeReward and RankingReward. RankingReward holds its upper and lower
 * bounds as strings. Only the outer class is marked [Serializable].
 */
using System.Collections.Generic;
using System;

[Serializable]
public class NodeDataACD1110
{
	public int result { get; set; }

	public int event_status { get; set; }

	public int grade { get; set; }

	public int point { get; set; }

	public int point_l { get; set; }

	public int ranking { get; set; }

	public int open_date { get; set; }

	/// <summary>
	/// close_date is a long, while open_date is an int, so the two dates do not share a range.
	/// </summary>
	public long close_date { get; set; }

	public Reward reward { get; set; }
}

public class Reward
{
	public List<RewardDefault> ng_reward { get; set; }

	public List<GradeReward> g_reward { get; set; }

	public List<GradeReward> gr_reward { get; set; }

	public List<RankingReward> r_reward { get; set; }
}

public class RewardDefault
{
	public string type { get; set; }

	public int id { get; set; }

	public int num { get; set; }

	public int status { get; set; }
}

public class GradeReward
{
	public int grade { get; set; }

	public string grade_name { get; set; }

	public List<RewardDefault> reward { get; set; }
}

public class RankingReward
{
	public string upper { get; set; }

	public string lower { get; set; }

	public List<RewardDefault> reward { get; set; }
}
