/// <summary>
/// usr1210 (新規登録) の node_data
/// </summary>
public class NodeDataUsr1210
{
	public int result { get; set; }

	public string support_code { get; set; }
}
