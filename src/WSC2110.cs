/*
 * Declares an empty WSC2110 class and a serializable body holding a single pass string.
 */
using System;


public class WSC2110
{
}

[Serializable]
public class NodeDataWSC2110
{
	public string pass { get; set; }
}
