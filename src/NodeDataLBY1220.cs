/*
 * Serializable holder for a result code plus an is_start integer.
 */
using System;

[Serializable]
public class NodeDataLBY1220:System.Object{
	public int result {
		get;
		set;
	}
	public int is_start {
		get;
		set;
	}
}
