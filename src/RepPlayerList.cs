using System;

/// <summary>
/// One player of a replay side.
/// </summary>
[Serializable]
public class RepPlayerList
{
	public string name { get; set; }

	public int job_id { get; set; }

	public string user_code { get; set; }
}
