/*
 * Holds the name and message Text fields of a battle message panel and writes strings into them;
 * the panel's Image is exposed read-only through BaseImage.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// バトルメッセージ表示
/// </summary>
public class BattleMessageUI : MonoBehaviour
{
    [Tooltip("イメージ Image")]
    [SerializeField]
    private Image baseImage;

    [Tooltip("名前表示 Text")]
    [SerializeField]
    private Text NameText;

    [Tooltip("メッセージ表示 Text")]
    [SerializeField]
    private Text MessageText;

    public Image BaseImage { get { return baseImage; } }

    /// <summary>
    /// 名前テキスト設定
    /// </summary>
    /// <param name="name"></param>
    public void SetTextName(string name)
    {
        // The name Text may be left unassigned in the Inspector; the call then does nothing.
        if (NameText != null)
        {
            NameText.text = name;
        }
    }

    /// <summary>
    /// メッセージテキスト設定
    /// </summary>
    /// <param name="message"></param>
    public void SetTextMessage(string message)
    {
        MessageText.text = message;
    }

}
