/*
 * Passes the player's shared node_head to the header display, with an empty string as the second
 * argument.
 */
using UnityEngine;

/// <summary>
/// クエスト画面のヘッダー (行動力、ゴールド、クリスタル)
/// </summary>
public class QuestDecklist : MonoBehaviour
{
    [SerializeField]
    private Header header;

    public void Initalize(NodeHead someData)
    {
        this.header.Initalize(someData, string.Empty);
    }
}
