/*
 * Holds a result code, job_id and leader_id, and a CardList list carrying one card_id each.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class NodeDataRCP1110
{
	public int result { get; set; }

	public int job_id { get; set; }

	public int leader_id { get; set; }

	public List<CardList> card_list { get; set; }
}

public class CardList
{
	public int card_id { get; set; }
}
