/// <summary>
/// Holds only an int result property and carries no [Serializable] attribute.
/// </summary>
public class NodeDataITM1220
{
	public int result { get; set; }
}
