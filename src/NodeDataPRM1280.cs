using System;
using System.Collections.Generic;

/// <summary>
/// Reply record for PRM1280 with start flag, room number and lobby list.
/// </summary>
[Serializable]
public class NodeDataPRM1280:System.Object{
	public int result {
		get;
		set;
	}
	public int is_start {
		get;
		set;
	}
	public int room_num {
		get;
		set;
	}
	public List<PRMLobby> lobby {
		get;
		set;
	}
}
