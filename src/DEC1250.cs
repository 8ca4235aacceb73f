/*
 * Wraps the shared NodeHead with a body whose only member is a public int result field.
 */
using System;

[Serializable]
public class NodeDataDEC1250
{
	public int result;
}

[Serializable]
public class DEC1250
{
	public NodeHead node_head { get; set; }

	public NodeDataDEC1250 node_data { get; set; }
}
