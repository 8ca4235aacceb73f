/*
 * Pairs a NodeHeadCHL1110 header with a NodeDataCHL1110 body. The header carries string result and
 * time fields, error and maintenance codes, and counters such as a_point with its maximum and gain
 * time, crystal, crystal_free and gold. The body lists ChallengeList entries, each with an id, a
 * day and a long time_limit. It also lists BattleRecordListChallenge records keyed by challenge
 * and quest id.
 */
using System.Collections.Generic;


public class CHL1110
{
	public NodeHeadCHL1110 node_head { get; set; }

	public NodeDataCHL1110 node_data { get; set; }
}

public class NodeHeadCHL1110
{
	/// <summary>
	/// This result is a string, while the body's result is an int.
	/// </summary>
	public string result { get; set; }

	public string time { get; set; }

	public int qid { get; set; }

	public int error { get; set; }

	public int appli { get; set; }

	public int help { get; set; }

	public int m_status { get; set; }

	public int maintenance { get; set; }

	public int a_point { get; set; }

	public int a_point_max { get; set; }

	public int a_point_gain_time { get; set; }

	public int crystal { get; set; }

	public int crystal_free { get; set; }

	public int gold { get; set; }
}

public class ChallengeList
{
	public int challenge_id { get; set; }

	public int day { get; set; }

	public long time_limit { get; set; }
}

public class NodeDataCHL1110
{
	public int result { get; set; }

	public List<ChallengeList> challenge_list { get; set; }

	public List<BattleRecordListChallenge> battle_record_list { get; set; }
}

public class BattleRecordListChallenge
{
	public int challenge_id { get; set; }

	public int quest_id { get; set; }

	public int status { get; set; }

	public int index { get; set; }

	public string name { get; set; }

	public string sum { get; set; }
}
