using System;
using System.Collections.Generic;

/// <summary>
/// Replay list reply, the user's own (REP1110) or other players' (REP1130).
/// </summary>
[Serializable]
public class NodeDataREP1110Or1130
{
	public int result { get; set; }

	public List<RepReplayList> replay_list { get; set; }
}
