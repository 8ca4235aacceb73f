/*
 * Spawns a short-lived effect prefab where a new first touch hits a collider on this object's own
 * layer, cast through effectCamera. Update checks the touch phase each frame. SetEffect places a
 * copy of the prefab under this object and destroys it after one second.
 */
using UnityEngine;

public class TapEffect : MonoBehaviour {

	// Raycast用layerMask指定
	private int layerMask;
	// effect再生用カメラ
	public Camera effectCamera;
	// 再生するエフェクトのPrefab
	public GameObject effectPrefab;

	// Raycastの無限遠距離
	private float RayCastMaxDistance = Mathf.Infinity;

	private enum TouchStat : int
	{
		/// <summary>
		/// None stands for frames with no touch. The other members follow the order of Unity's
		/// TouchPhase, so the cast in GetTouchStat maps phases directly.
		/// </summary>
		None = -1,
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	private TouchStat GetTouchStat()
	{
		TouchStat touchStat = TouchStat.None;
		if (Input.touchCount > 0)
		{
			touchStat = (TouchStat)Input.GetTouch(0).phase;
		}
		return touchStat;
	}

	private Vector3 GetTouchPosition()
	{
		Vector3 tapPointVec = Vector3.zero;
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			tapPointVec.x = touch.position.x;
			tapPointVec.y = touch.position.y;
		}
		return tapPointVec;
	}

	// Use this for initialization
	void Start () {
		// Only colliders on the layer this object sits on are hit by the raycast.
		this.layerMask = 1 << this.gameObject.layer;
	}
	
	// Update is called once per frame
	void Update () {
		if (GetTouchStat() == TouchStat.Began)
		{
			// ScreenPointToRay:カメラとスクリーン座標から逆変換しRay検出を行う
			Ray cameraRay = this.effectCamera.ScreenPointToRay(GetTouchPosition());
			RaycastHit hit;

			if (Physics.Raycast(cameraRay, out hit, RayCastMaxDistance, this.layerMask)) {
				// レイを投げて、ヒットというかぶつかった場合はヒット位置のvector3を取得
				this.SetEffect(hit.point);
			}
		}
	}

	/// <summary>
	/// 再生位置にObjectを生成して再生
	/// </summary>
	/// <param name="pos">生成位置</param>
	private void SetEffect(Vector3 pos)
	{
		GameObject effectObj = Instantiate(effectPrefab);
		effectObj.transform.SetParent(this.transform, false);
		effectObj.transform.position = pos;
		// エフェクトのparticleの長さに合わせて時間を調整する
		Destroy(effectObj, 1f);
	}

}
