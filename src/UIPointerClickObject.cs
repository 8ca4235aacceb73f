/*
 * Counts clickTime down each frame and forwards clicks to pointerClick only once it reaches zero
 * or below. Setting clickTime again restarts the lockout.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// タップを pointerClick に知らせる。clickTime 秒が過ぎるまではタップを受け付けない
/// </summary>
public class UIPointerClickObject : MonoBehaviour, IPointerClickHandler
{
	public IPointerClick pointerClick;

	public float clickTime;

	void Update()
	{
		if (clickTime > 0) {
			clickTime -= Time.deltaTime;
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (clickTime <= 0 && pointerClick != null) {
			pointerClick.IClickObject(gameObject);
		}
	}
}
