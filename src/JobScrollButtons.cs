/*
 * Each frame, sets the left and right arrow sprites from the scroll position and forwards arrow
 * presses: left calls IncreasePosition and right calls DecreasePosition.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JobScrollButtons : MonoBehaviour
{
	[SerializeField]
	private Image m_leftButton;

	[SerializeField]
	private Image m_rightButton;

	[SerializeField]
	private FixedScrollRect m_scrollRect;

	[SerializeField]
	private List<Sprite> m_arrowTexturesLeft;

	[SerializeField]
	private List<Sprite> m_arrowTexturesRight;

	private void Update()
	{
		// Example: a position of 2.0 gives 1 on the left and 3 on the right. Each number then goes
		// through IntExtensions.Repeat, bounded by 0 and the list's last index, to pick a sprite.
		int left = Mathf.RoundToInt(m_scrollRect.ItemNormalizedPosition - 0.6f);
		int right = Mathf.RoundToInt(m_scrollRect.ItemNormalizedPosition + 0.6f);
		m_leftButton.sprite = m_arrowTexturesLeft[IntExtensions.Repeat(left, 0, m_arrowTexturesLeft.Count - 1)];
		m_rightButton.sprite = m_arrowTexturesRight[IntExtensions.Repeat(right, 0, m_arrowTexturesRight.Count - 1)];
	}

	public void OnPressedLeft()
	{
		m_scrollRect.IncreasePosition();
	}

	public void OnPressedRight()
	{
		m_scrollRect.DecreasePosition();
	}
}
