/*
 * Has the same four settable properties as NodeDataPRM1210, including the PRMLobby list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class NodeDataPRM1220:System.Object{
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
