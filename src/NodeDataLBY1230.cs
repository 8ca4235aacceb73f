/*
 * Serializable holder for a single integer result code.
 */
using System;

[Serializable]
public class NodeDataLBY1230:System.Object{
	public int result {
		get;
		set;
	}
}
