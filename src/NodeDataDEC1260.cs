/*
 * Declares a serializable class whose only member is an int result property.
 */
using System;


[Serializable]
public class NodeDataDEC1260
{
	public int result { get; set; }
}
