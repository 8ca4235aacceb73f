/*
 * Serializable holder for a single integer result code.
 */
using System;

[Serializable]
public class NodeDataLBY1210:System.Object{
	public int result {
		get;
		set;
	}
}
