using System;

/// <summary>
/// One member of a private room: status 1 is ready; message_id indexes the room's message list.
/// </summary>
[Serializable]
public class PRMLobby
{
	public string guid { get; set; }

	public string name { get; set; }

	public int job_id { get; set; }

	public int is_host { get; set; }

	public int status { get; set; }

	public int message_id { get; set; }
}
