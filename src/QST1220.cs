/*
 * Defines two result shapes. NodeDataQST1220 holds clear_quest_id, clear_difficulty_id, lv, p_exp,
 * gold, job data, a RewardQST1220 and battle records. NodeDataQST1220Dash holds a Member list and
 * an untyped reward list, but no difficulty id or battle records. RewardQST1220 groups p_exp,
 * gold, per-job JExp entries and four reward lists whose element classes each hold id, type, num
 * and status.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class NodeDataQST1220
{
	public int result { get; set; }

	public int clear_quest_id { get; set; }

	public int clear_difficulty_id { get; set; }

	public int lv { get; set; }

	public int p_exp { get; set; }

	public int gold { get; set; }

	public List<UserJobData> user_job_data { get; set; }

	public RewardQST1220 reward { get; set; }

	public List<BattleRecordList> battle_record_list { get; set; }
}

[Serializable]
public class NodeDataQST1220Dash
{
	public int result
	{
		get;
		set;
	}

	public int clear_quest_id
	{
		get;
		set;
	}

	public int lv
	{
		get;
		set;
	}

	public int p_exp
	{
		get;
		set;
	}

	public int gold
	{
		get;
		set;
	}

	public List<UserJobData> user_job_data
	{
		get;
		set;
	}

	/// <summary>
	/// Being a List&lt;object&gt;, this reward keeps no typed structure, so readers must cast or
	/// inspect each element, unlike the RewardQST1220 in NodeDataQST1220.
	/// </summary>
	public List<object> reward
	{
		get;
		set;
	}

	public List<Member> member
	{
		get;
		set;
	}
}

[Serializable]
public class UserJobData
{
	/// <summary>
	/// job_type is a string here, while Member uses an int job_id.
	/// </summary>
	public string job_type { get; set; }

	public int lv { get; set; }

	public int exp { get; set; }
}

[Serializable]
public class RewardQST1220
{
	public int p_exp { get; set; }

	public List<JExp> j_exp { get; set; }

	public int gold { get; set; }

	public List<W_Reward> w_reward { get; set; }

	public List<T_Reward> t_reward { get; set; }

	/// <summary>
	/// j_reward holds M_Reward elements; all four reward element classes have identical members, so
	/// only the declared type tells them apart.
	/// </summary>
	public List<M_Reward> j_reward { get; set; }

	public List<R_Reward> r_reward { get; set; }
}

[Serializable]
public class JExp
{
	public string job_type { get; set; }

	public int exp { get; set; }
}

[Serializable]
public class Member
{
	public string tguid { get; set; }

	public string name { get; set; }

	public int job_id { get; set; }

	public int lv { get; set; }

	public int status { get; set; }
}

[Serializable]
public class W_Reward
{
	public int id { get; set; }

	public string type { get; set; }

	public int num { get; set; }

	public int status { get; set; }
}

[Serializable]
public class T_Reward
{
	public int id { get; set; }

	public string type { get; set; }

	public int num { get; set; }

	public int status { get; set; }
}

[Serializable]
public class M_Reward
{
	public int id { get; set; }

	public string type { get; set; }

	public int num { get; set; }

	public int status { get; set; }
}

[Serializable]
public class R_Reward
{
	public int id { get; set; }

	public string type { get; set; }

	public int num { get; set; }

	public int status { get; set; }
}
