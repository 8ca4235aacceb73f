/*
 * Response shapes for two keypad authentication requests. USR1230 returns a continue_code, and
 * USR1240 returns a name and a support_code, each alongside a result code.
 */
using UnityEngine;
using UnityEngine.UI;

//テンキー認証関連
[System.Serializable]
public class NodeDataUSR1230
{
	public int result { get; set; }
	public string continue_code { get; set; }
}

[System.Serializable]
public class USR1230
{
	public NodeHead node_head;
	public NodeDataUSR1230 node_data;

}



[System.Serializable]
public class NodeDataUSR1240
{
	public int result { get; set; }
	public string name { get; set; }
	public string support_code { get; set; }
}

[System.Serializable]
public class USR1240
{
	public NodeHead node_head;
	public NodeDataUSR1240 node_data;
}
