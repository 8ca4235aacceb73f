// Stand-in for the Unity engine: UnityEngine.Object (names, destruction, Instantiate as a deep copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override int GetHashCode() { return id; }
		/// <summary>
		/// Plain reference equality here; in Unity, Equals also treats a destroyed object as equal
		/// to null.
		/// </summary>
		public override bool Equals(object other) { return ReferenceEquals(this, other); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a)) return IsNull(b);
			if (IsNull(b)) return false;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }
		/// <summary>
		/// Does nothing in this stub; in Unity the object is kept alive when a new scene is loaded.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		internal virtual void DestroyNow() { destroyed = true; }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) { found.Add(go); continue; }
				foreach (var c in go.components)
					if (type.IsInstanceOfType(c) && !(c is Behaviour b && !b.enabled)) found.Add(c);
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone(original, null, false, null); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, parent, instantiateInWorldSpace, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, position, rotation); }

		static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation = null)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceGo == null)
			{
				var copy = (Object)CreateInstance(original.GetType());
				CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (sourceGo.placeholder && !sourceGo.InAssetTree)
			{
				// A blank object that is instantiated was a prefab: it leaves the scene.
				Engine.ActiveChanged(sourceGo, false);
				sourceGo.transform.SetParentSilently(null);
				sourceGo.isAsset = true;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(sourceGo, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component src) CopyFields(src, pair.Value, map);
			clone.name = sourceGo.name + "(Clone)";
			if (parent != null) clone.transform.SetParent(parent, worldStays);
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			clone.Activate();
			return original is GameObject ? clone : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, true);
			go.placeholder = src.placeholder;
			go.layer = src.layer;
			go.tag = src.tag;
			go.activeSelfField = src.activeSelfField;
			map[src] = go;
			foreach (var c in src.components)
			{
				Component copy = c is Transform ? go.transform : go.AttachCopy(c.GetType());
				map[c] = copy;
			}
			var t = (RectTransform)go.transform;
			var st = (RectTransform)src.transform;
			t.CopyLayout(st);
			foreach (Transform child in st.children.ToList())
			{
				var cc = CloneTree(child.gameObject, map);
				cc.transform.SetParentSilently(t);
				cc.isAsset = false;
			}
			return go;
		}

		internal static object CreateInstance(Type type)
		{
			return Activator.CreateInstance(type, true);
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (f.IsPublic) return true;
			return f.IsDefined(typeof(SerializeField), true);
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) yield return f;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (var f in SerializedFields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			var type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType && !type.IsDefined(typeof(SerializableAttribute), false)) return value;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && type.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (var item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate))
			{
				var copy = CreateInstance(type);
				foreach (var f in SerializedFields(type)) f.SetValue(copy, CopyValue(f.GetValue(value), map));
				return copy;
			}
			return value;
		}
	}

	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52 }
}
