/*
 * Declares a serializable class whose only member is an int result property.
 */
using System;

[Serializable]
public class NodeDataMCH1211
{

	public int result { get; set; }
}
