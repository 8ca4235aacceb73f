/*
 * Pairs a NodeHead with a body holding a result code and pass and url strings. Unlike DEC1250 and
 * CHL1110, whose parts are properties, its two parts are public fields.
 */
using System;

/// <summary>
/// WebSocket接続情報取得.
/// </summary>
[Serializable]
public class WSC1210
{
	public NodeHead nodehead;
	public NodeDataWSC1210 nodedata;
}

[Serializable]
public class NodeDataWSC1210
{
	public int result { get; set; }

	public string pass { get; set; }

	public string url { get; set; }
}
