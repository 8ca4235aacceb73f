/// <summary>
/// Values shared by the reply records.
/// </summary>
public static class NodeDefine
{
	/// <summary>
	/// result codes; 12 is a list with nothing in it.
	/// </summary>
	public enum Result
	{
		NoData = 12,
	}
}
