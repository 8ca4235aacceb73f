/*
 * Response for a numeric keypad authentication request, returning only a result code.
 */
using UnityEngine;
using UnityEngine.UI;

//テンキー認証関連
[System.Serializable]
public class USR1220
{
	public NodeHead node_head;
	public NodeDataUSR1220 node_data;

}

[System.Serializable]
public class NodeDataUSR1220
{
	public int result { get; set; }
}
