/*
 * Holds a result code, a BattleRecordList list and a MemoryUnreadList list. Each BattleRecordList
 * has quest and difficulty ids, status, index, name and summary text, and each MemoryUnreadList
 * carries one content_id.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class NodeDataQST1110
{
	public int result { get; set; }

	public List<BattleRecordList> battle_record_list { get; set; }

	public List<MemoryUnreadList> memory_unread_list { get; set; }
}

[Serializable]
public class BattleRecordList
{
	public int quest_id { get; set; }

	public int difficulty_id { get; set; }

	public int status { get; set; }

	public int index { get; set; }

	public string name { get; set; }

	public string sum { get; set; }
}

[Serializable]
public class MemoryUnreadList
{
	public int content_id { get; set; }
}
