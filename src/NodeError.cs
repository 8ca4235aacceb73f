using System.Collections.Generic;

/// <summary>
/// Error codes and messages sent as two parallel lists.
/// </summary>
public class NodeError
{
    /// <summary>
    /// エラーコード
    /// </summary>
    public List<int> code { get; set; }

    /// <summary>
    /// message
    /// </summary>
    public List<string> message { get; set; }
}
