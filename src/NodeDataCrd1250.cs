/*
 * Serializable payload with a result code, a card id and a card level, and no NodeHead wrapper.
 */
using System;

[Serializable]
public class NodeDataCrd1250 {

	public int  result{get;set;}
	public int  card_id{get;set;}
	public int  card_lv{get;set;}
}
