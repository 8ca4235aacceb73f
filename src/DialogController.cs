/*
 * Scales a dialog between half and full size over 0.2 seconds, with an overshoot ease when opening
 * and an accelerating ease when closing, then runs the optional callback.
 */
using System;
using UnityEngine;

/// <summary>
/// ダイアログの開閉アニメーション
/// </summary>
public class DialogController : MonoBehaviour
{
	// 開閉にかける秒数
	private const float ANIM_TIME = 0.2f;

	/// <summary>
	/// 開くときは半分の大きさから、閉じるときは半分の大きさまで拡縮し、終わったら endAction を呼ぶ
	/// </summary>
	protected void Anim_Dialog(GameObject target, bool isOpen, Action endAction)
	{
		Transform t = target.transform;
		t.localScale = isOpen ? new Vector3(0.5f, 0.5f, 0.5f) : Vector3.one;
		Go.to(t, ANIM_TIME, new GoTweenConfig()
			.scale(isOpen ? 1f : 0.5f)
			.setEaseType(isOpen ? GoEaseType.BackOut : GoEaseType.QuadIn)
			.onComplete(tween => {
				if (endAction != null) {
					endAction();
				}
			}));
	}
}
