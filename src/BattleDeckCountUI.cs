/*
 * Shows the remaining deck count as plain text. Initialize blanks it until SetPlayerDeckCount
 * supplies the first number.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 自分の山札の残り枚数
/// </summary>
public class BattleDeckCountUI : MonoBehaviour
{
	[SerializeField] private Text countText;

	public void Initialize()
	{
		countText.text = string.Empty;
	}

	public void SetPlayerDeckCount(int num)
	{
		countText.text = num.ToString();
	}
}
