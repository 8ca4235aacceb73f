/*
 * After a drag the content snaps to the nearest item, and the increase and decrease methods step
 * one item. SetPosition wraps indices into 0..itemCount-1 and shifts content left by index times
 * itemWidth.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 項目ごとに止まる横スクロール。項目の prefab を itemCount 個、番号を名前にして content に並べ、
/// 各項目の JobNode.UpdateItem(番号) を呼ぶ。端の先は反対の端へ回る
/// </summary>
public class FixedScrollRect : ScrollRect
{
	[SerializeField]
	private GameObject itemPrefab;

	[SerializeField]
	private int itemCount = 4;

	[SerializeField]
	private float itemWidth = 640f;

	private float m_itemPosition;

	/// <summary>
	/// 表示中の項目の番号 (ドラッグ中は間の値)
	/// </summary>
	public float ItemNormalizedPosition
	{
		get { return m_itemPosition; }
	}

	private void Start()
	{
		for (int i = 0; i < itemCount; i++)
		{
			GameObject item = Instantiate(itemPrefab);
			item.name = i.ToString();
			item.transform.SetParent(content, false);
			// Items sit side by side, with item i at i times itemWidth.
			item.transform.localPosition = new Vector3(i * itemWidth, 0f, 0f);
			item.GetComponent<JobNode>().UpdateItem(i);
		}
	}

	public void IncreasePosition()
	{
		SetPosition(Mathf.RoundToInt(m_itemPosition) + 1);
	}

	public void DecreasePosition()
	{
		SetPosition(Mathf.RoundToInt(m_itemPosition) - 1);
	}

	public override void OnDrag(PointerEventData eventData)
	{
		base.OnDrag(eventData);
		// Content moves left as items advance, so the position is the negated x over itemWidth; x
		// = -960 with width 640 gives 1.5.
		m_itemPosition = -content.anchoredPosition.x / itemWidth;
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		SetPosition(Mathf.RoundToInt(m_itemPosition));
	}

	private void SetPosition(int index)
	{
		// With 4 items, index 4 wraps to 0 and -1 wraps to 3.
		m_itemPosition = IntExtensions.Repeat(index, 0, itemCount - 1);
		content.anchoredPosition = new Vector2(-m_itemPosition * itemWidth, content.anchoredPosition.y);
	}
}
