/*
 * Receives DragArea's slot events: drag permission, drag start, move and end with positions in the
 * area parent's space, clicks, holds, and the renumbered slot map after a page change.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// DragArea の押下・クリック・ドラッグとページ送りを受け取る先
/// </summary>
public interface IDragObjectHandler
{
	bool DragEnabled(GameObject dragObject);
	void DragStart(GameObject dragObject, Vector2 screenPosition);
	void DragObject(GameObject dragObject, Vector2 screenPosition);
	void DragEnd(GameObject dragObject, Vector2 screenPosition);
	void ClicObject(GameObject clicObject);
	void BeginHoldObject(GameObject holdObject);
	void EndHoldObject(GameObject holdObject);
	void ScrollUpdateObjectDic(Dictionary<int, GameObject> updateObjectDic);
}
