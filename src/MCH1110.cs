/*
 * Holds a result code, is_all_ok and is_start values, the room type and number, mid, challenge and
 * quest ids with their name and summary, and a Lobby list.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class MCH1110
{
	public int result;
	public int is_all_ok;
	public int is_start;
	public int room_type;
	public int condition_exists;
	public int room_num;
	public int mid;
	public int challenge_id;
	public int quest_id;
	public string quest_name;
	public string quest_sum;
	public List<Lobby> lobby;
}
