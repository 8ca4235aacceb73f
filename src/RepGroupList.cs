using System;
using System.Collections.Generic;

/// <summary>
/// One side of a replay with its remaining life.
/// </summary>
[Serializable]
public class RepGroupList
{
	public int group { get; set; }

	public int last_hp { get; set; }

	public List<RepPlayerList> player_list { get; set; }
}
