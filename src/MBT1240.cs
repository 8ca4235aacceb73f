/*
 * Holds a result code with win, lv, p_exp, gold, grade, grade_promote, point, point_l, ranking and
 * streak values, along with a UserJobData list and a RewardMBT1240. That reward carries gold,
 * point and p_exp, a JExp list, and six RewardDefault lists under separate keys.
 */
using System.Collections.Generic;

public class NodeDataMBT1240
{

	public int result { get; set; }

	public int win { get; set; }

	public int lv { get; set; }

	public int p_exp { get; set; }

	public int gold { get; set; }

	public int grade { get; set; }

	public int grade_promote { get; set; }

	public int point { get; set; }

	public int point_l { get; set; }

	public int ranking { get; set; }

	public int streak { get; set; }

	public List<UserJobData> user_job_data { get; set; }

	public RewardMBT1240 reward { get; set; }

}

public class RewardMBT1240
{
	public int gold { get; set; }

	public int point { get; set; }

	public int p_exp { get; set; }

	public List<JExp> j_exp { get; set; }

	public List<RewardDefault> j_reward { get; set; }

	public List<RewardDefault> w_reward { get; set; }

	public List<RewardDefault> s_reward { get; set; }

	public List<RewardDefault> p_reward { get; set; }

	public List<RewardDefault> g_reward { get; set; }

	public List<RewardDefault> dw_reward { get; set; }
}
