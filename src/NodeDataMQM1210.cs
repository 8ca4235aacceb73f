/*
 * Declares a serializable class whose only member is an int result property.
 */
using System;

[Serializable]
public class NodeDataMQM1210
{
	public int result { get; set; }
}
