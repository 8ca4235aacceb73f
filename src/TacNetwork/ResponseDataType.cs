namespace TacNetwork
{
	/// <summary>
	/// レスポンスデータの種類
	/// </summary>
	public enum ResponseDataType
	{
		NodeRoot,
		NodeChara,
	}
}
