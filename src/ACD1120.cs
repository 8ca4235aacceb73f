/*
 * Holds a result code, a total_num count and a list of ArcadeRanking rows. Each row has a ranking,
 * points, a name, a level, a job id and an own_type value.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class NodeDataACD1120
{
	public int result { get; set; }

	public int total_num { get; set; }

	public List<ArcadeRanking> arcade_ranking { get; set; }
}

[Serializable]
public class ArcadeRanking
{
	public int ranking { get; set; }

	public int point { get; set; }

	public string name { get; set; }

	public int lv { get; set; }

	public int job_id { get; set; }

	public int own_type { get; set; }
}
