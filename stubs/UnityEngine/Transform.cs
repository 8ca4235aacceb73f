// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, sibling order, plain positions).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's Transform with plain parent and child lists, covering only the hierarchy,
	/// sibling order and simple coordinates. World position just adds the parents' local positions,
	/// and TransformPoint and InverseTransformPoint shift by position alone, whereas Unity applies
	/// each parent's rotation and scale as well.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPositionField;
		Quaternion localRotationField = Quaternion.identity;
		Vector3 localScaleField = Vector3.one;

		public Transform parent { get { return parentField; } set { SetParent(value, true); } }
		public Transform root { get { var t = this; while (t.parentField != null) t = t.parentField; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			bool was = gameObject.activeInHierarchy;
			SetParentSilently(p);
			// Only the world position is kept here; Unity's SetParent with worldPositionStays also
			// keeps world rotation and scale.
			if (worldPositionStays) position = world;
			bool now = gameObject.activeInHierarchy;
			if (was != now) Engine.ActiveChanged(gameObject, now);
		}
		internal void SetParentSilently(Transform p)
		{
			if (parentField != null) parentField.children.Remove(this);
			parentField = p;
			if (p != null) p.children.Add(this);
		}

		public int GetSiblingIndex() { return parentField == null ? 0 : parentField.children.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			if (parentField == null) return;
			var list = parentField.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (var part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentField) if (t == p) return true; return false; }
		public void DetachChildren() { foreach (var c in children.ToList()) c.SetParentSilently(null); }

		public Vector3 localPosition { get { return localPositionField; } set { localPositionField = value; } }
		public Vector3 position
		{
			get { return parentField == null ? localPositionField : parentField.position + localPositionField; }
			set { localPositionField = parentField == null ? value : value - parentField.position; }
		}
		public Quaternion localRotation { get { return localRotationField; } set { localRotationField = value; } }
		public Quaternion rotation
		{
			get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
			set { localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
		}
		public Vector3 localEulerAngles { get { return localRotationField.eulerAngles; } set { localRotationField = Quaternion.Euler(value); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localScale { get { return localScaleField; } set { localScaleField = value; } }
		public Vector3 lossyScale { get { return parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public void Translate(Vector3 v) { localPositionField += v; }
		public void Rotate(Vector3 euler) { localRotationField = localRotationField * Quaternion.Euler(euler); }
		public Vector3 TransformPoint(Vector3 p) { return position + p; }
		public Vector3 InverseTransformPoint(Vector3 p) { return p - position; }
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get { return new Vector2(localPosition.x, localPosition.y); } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }
		/// <summary>
		/// Built from sizeDelta and pivot only; Unity also stretches the rect between anchorMin and
		/// anchorMax, which is ignored here.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
		public void SetSizeWithCurrentAnchors(Axis axis, float size) { sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size); }
		public void GetWorldCorners(Vector3[] corners)
		{
			var r = rect; var p = position;
			corners[0] = p + new Vector3(r.xMin, r.yMin); corners[1] = p + new Vector3(r.xMin, r.yMax);
			corners[2] = p + new Vector3(r.xMax, r.yMax); corners[3] = p + new Vector3(r.xMax, r.yMin);
		}
		public enum Axis { Horizontal, Vertical }

		internal void CopyLayout(RectTransform s)
		{
			localPosition = s.localPosition; localRotation = s.localRotation; localScale = s.localScale;
			sizeDelta = s.sizeDelta; anchorMin = s.anchorMin; anchorMax = s.anchorMax; pivot = s.pivot;
			offsetMin = s.offsetMin; offsetMax = s.offsetMax;
		}
	}
}
