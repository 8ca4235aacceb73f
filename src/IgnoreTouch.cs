/*
 * Rejects every raycast point, so UI touches pass through this element's graphic.
 */
using UnityEngine;
using UnityEngine.UI;

public class IgnoreTouch : MonoBehaviour, ICanvasRaycastFilter {
	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
		return false;
	}
}
