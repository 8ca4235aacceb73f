/*
 * Holds wsid and room strings, an is_start value and a Lobby list. Lobby, which MCH1110 and
 * MCH3110 also use, gives one member's guid, name, level, job id, is_host and is_ok.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class MCH2210
{
	public string wsid;
	public string room;
	public int is_start;
	public List<Lobby> lobby;

}
[Serializable]
public class Lobby
{
	public string guid { get; set; }

	public string name { get; set; }

	public int lv { get; set; }

	public int job_id { get; set; }

	public int is_host { get; set; }

	public int is_ok { get; set; }
}
