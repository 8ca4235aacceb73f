/*
 * Holds an error code, is_start and mid, the enemy_ name, job id, job level, point and ranking
 * fields, and a Lobby list.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class MCH3110
{
	public int error;
	public int is_start;
	public int mid;
	public string enemy_name;
	public int enemy_job_id;
	public int enemy_job_lv;
	public int enemy_point;
	public int enemy_ranking;
	public List<Lobby> lobby;
}
