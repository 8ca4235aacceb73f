using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Keeps ScrollRect's normal drag behaviour and adds a single listener called at drag start.
/// </summary>
public class CustomScrollRect : ScrollRect, IBeginDragHandler
{
	/// <summary>
	/// ドラッグした時に通知するデリゲート.
	/// </summary>
	public delegate void OnDraggedDelegate();
	/// <summary>
	/// ドラッグした時に通知する.
	/// </summary>
	private OnDraggedDelegate _callBack;

	/// <summary>
	/// ドラッグを通知するクラスを設定する.
	/// </summary>
	/// <param name="callBack">callback.</param>
	public void OnDragged(OnDraggedDelegate callBack)
	{
		// Replaces any earlier listener; passing null turns notification off.
		_callBack = callBack;
	}

	/// <summary>
	/// ドラッグ開始時に呼び出される.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public override void OnBeginDrag(PointerEventData eventData)
	{
		// The base call runs first so scrolling starts even when no listener is set.
		base.OnBeginDrag(eventData);

		if (_callBack == null)
		{
			return;
		}
		
		_callBack.Invoke();
	}
}
