/*
 * Serializable holder with only an integer result property.
 */
using System;

[Serializable]
public class NodeDataPRM1230:System.Object{
	public int result {
		get;
		set;
	}
}
