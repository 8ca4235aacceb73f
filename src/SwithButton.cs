/*
 * Each child is treated as a Button indexed by sibling order. Setting Select disables the chosen
 * button and enables the rest, and a click selects before running its action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 子のボタンから一つを選ぶ切り替えスイッチ (子の並び順が番号)。選ばれているボタンは押せない
/// </summary>
public class SwithButton : MonoBehaviour
{
	private int m_select;

	public int Select
	{
		get { return m_select; }
		set
		{
			m_select = value;
			// Every child must carry a Button, or GetButton returns null and this loop throws.
			for (int i = 0; i < transform.childCount; i++)
			{
				GetButton(i).interactable = i != m_select;
			}
		}
	}

	public void SetButtonText(int index, string text)
	{
		GetButton(index).GetComponentInChildren<Text>().text = text;
	}

	/// <summary>
	/// 押されたボタンを選んでから action を呼ぶ
	/// </summary>
	public void SetButtonAction(int index, Action action)
	{
		// Listeners stack, so calling this twice for one index runs both actions.
		GetButton(index).onClick.AddListener(() =>
		{
			Select = index;
			action();
		});
	}

	private Button GetButton(int index)
	{
		return transform.GetChild(index).GetComponent<Button>();
	}
}
