/*
 * Holds a response with a result code and a list of unread content IDs, each wrapped in its own
 * object.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class NodeDataMem1210
{
    public int result{ get; set; }
    public List<MemoryUnreadListData> memory_unread_list { get; set; }
}

/// <summary>
/// Memory unread list data.
/// </summary>
[Serializable]
public class MemoryUnreadListData
{
    public int content_id{ get; set; }
}
