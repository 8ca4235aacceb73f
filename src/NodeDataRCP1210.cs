/*
 * Holds a result code and a recipe_id that is kept as a string.
 */
using System;


[Serializable]
public class NodeDataRCP1210
{
	public int result { get; set; }

	public string recipe_id { get; set; }
}
