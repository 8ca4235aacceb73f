/*
 * Holds a result code, is_all_ok and is_start values, the room type and number, challenge and
 * quest ids with their name and summary, and a LobbyMQM1120 list. LobbyMQM1120 has the same six
 * members as Lobby but is a separate type without [Serializable].
 */
using System.Collections.Generic;
using System;


[Serializable]
public class NodeDataMQM1120
{
	public int result { get; set; }

	public int is_all_ok { get; set; }

	public int is_start { get; set; }

	public int room_type { get; set; }

	public int room_num { get; set; }

	public int challenge_id { get; set; }

	public int quest_id { get; set; }

	public string quest_name { get; set; }

	public string quest_sum { get; set; }

	public List<LobbyMQM1120> lobby { get; set; }
}

public class LobbyMQM1120
{
	public string guid { get; set; }

	public string name { get; set; }

	public int lv { get; set; }

	public int job_id { get; set; }

	public int is_host { get; set; }

	public int is_ok { get; set; }
}
