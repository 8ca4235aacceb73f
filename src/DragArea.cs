/*
 * Forwards pointer input on a row of child slots to iDragObjectHandler. Screen points are
 * converted into the parent's local space and hit-tested against each child's rect. A press
 * remembers its position and the slot under it. A drag starts only from that pressed slot, and
 * only when the handler allows it. A drag that begins outside any slot acts as a flick that turns
 * the page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 子オブジェクトを並べたカード置き場。押下・クリック・ドラッグを iDragObjectHandler に伝える。
/// 位置は親 Transform の座標で渡す。スクロールエリアは 1 ページ分の子に表示するカードの番号を振り直す
/// </summary>
public class DragArea : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public IDragObjectHandler iDragObjectHandler { get; set; }

	// 番号 → 子オブジェクト (デッキは枠番号、スクロールは表示するカードリストの番号)
	public Dictionary<int, GameObject> dragObjectDic { get; private set; }

	public int Page { get; private set; }
	public int PageMax { get; set; }

	private List<GameObject> objectList = new List<GameObject>();
	private bool isScroll;
	private GameObject holdObject;
	private GameObject dragObject;
	private Vector2 pressPosition;

	public void Initialize(bool isScroll)
	{
		this.isScroll = isScroll;
		this.objectList.Clear();
		foreach (Transform child in this.transform)
		{
			this.objectList.Add(child.gameObject);
		}
		this.Page = 1;
		this.PageMax = 1;
		this.SetObjectDic();
	}

	/// <summary>
	/// ページを変えて番号を振り直し、表示の更新を頼む
	/// </summary>
	public void ResetPage(int page)
	{
		this.Page = page;
		this.SetObjectDic();
		// iDragObjectHandler must be set before any page change, because ResetPage calls it
		// without a check.
		this.iDragObjectHandler.ScrollUpdateObjectDic(this.dragObjectDic);
	}

	/// <summary>
	/// ページ送り (矢印ボタン、フリック)。範囲外へは動かない
	/// </summary>
	public void MovePage(int add)
	{
		// Example: at Page 2 with PageMax 3, add +1 moves to 3; a further +1 would give 4, which
		// is out of range, so nothing happens. Non-scroll areas never change page.
		if (this.isScroll && 1 <= this.Page + add && this.Page + add <= this.PageMax)
		{
			this.ResetPage(this.Page + add);
		}
	}

	private void SetObjectDic()
	{
		this.dragObjectDic = new Dictionary<int, GameObject>();
		for (int i = 0; i < this.objectList.Count; i++)
		{
			// Keys start at (Page - 1) times the child count; with 5 children, page 2 maps keys 5
			// to 9 onto children 0 to 4.
			this.dragObjectDic[(this.Page - 1) * this.objectList.Count + i] = this.objectList[i];
		}
	}

	public GameObject GetGameObjectFromPoint(Vector2 point)
	{
		foreach (var obj in this.objectList)
		{
			if (Contains(obj.transform, point))
			{
				return obj;
			}
		}
		return null;
	}

	public Vector3 GetScreenPositionDragObject(GameObject obj)
	{
		return this.transform.parent.InverseTransformPoint(obj.transform.position);
	}

	public bool isAreaContainsPoint(Vector2 point)
	{
		return Contains(this.transform, point);
	}

	private bool Contains(Transform target, Vector2 point)
	{
		var rect = ((RectTransform)target).rect;
		// point is in the parent's local space, so it is taken to world space and then into
		// target's space before testing target's rect.
		return rect.Contains(target.InverseTransformPoint(this.transform.parent.TransformPoint(point)));
	}

	private Vector2 ToLocal(Vector2 screenPosition)
	{
		return this.transform.parent.InverseTransformPoint(screenPosition);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		this.pressPosition = ToLocal(eventData.position);
		this.holdObject = GetGameObjectFromPoint(this.pressPosition);
		if (this.holdObject != null)
		{
			this.iDragObjectHandler.BeginHoldObject(this.holdObject);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (this.holdObject != null)
		{
			this.iDragObjectHandler.EndHoldObject(this.holdObject);
			this.holdObject = null;
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		var obj = GetGameObjectFromPoint(ToLocal(eventData.position));
		if (obj != null)
		{
			this.iDragObjectHandler.ClicObject(obj);
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		// Uses the press position rather than the current one, so the drag belongs to the slot
		// that was pressed.
		var obj = GetGameObjectFromPoint(this.pressPosition);
		if (obj != null && this.iDragObjectHandler.DragEnabled(obj))
		{
			this.dragObject = obj;
			this.iDragObjectHandler.DragStart(obj, ToLocal(eventData.position));
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (this.dragObject != null)
		{
			this.iDragObjectHandler.DragObject(this.dragObject, ToLocal(eventData.position));
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		var position = ToLocal(eventData.position);
		if (this.dragObject != null)
		{
			var obj = this.dragObject;
			// Cleared before calling DragEnd so later OnDrag calls no longer move the finished
			// object.
			this.dragObject = null;
			this.iDragObjectHandler.DragEnd(obj, position);
		}
		else
		{
			// 左へのフリックで次のページ、右へで前のページ
			this.MovePage(position.x < this.pressPosition.x ? 1 : -1);
		}
	}
}
