/*
 * Holds a result code, a UserChallengeData list, lv, p_exp and gold, a UserJobData list, a
 * RewardQST1220, a Member list and a BattleRecordList list. It reuses types declared with QST1220
 * and QST1110.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class NodeDataCHL1220
{
	public int result { get; set; }

	public List<UserChallengeData> user_challenge_data { get; set; }

	public int lv { get; set; }

	public int p_exp { get; set; }

	public int gold { get; set; }

	public List<UserJobData> user_job_data { get; set; }

	public RewardQST1220 reward { get; set; }

	public List<Member> member { get; set; }

	public List<BattleRecordList> battle_record_list { get; set; }
}
