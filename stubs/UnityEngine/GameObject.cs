// Stand-in for the Unity engine: GameObject (components, activation, Find) and the blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		/// <summary>An asset (prefab, Resources object): outside the scene, it gets no life cycle calls.</summary>
		internal bool isAsset;
		/// <summary>A blank placeholder: asked for a component it lacks, it gets one, as the prefab would have carried it.</summary>
		internal bool placeholder;
		bool awakened;
		Transform transformField;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { Activate(); }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (var t in components) AddComponent(t);
			Activate();
		}

		internal GameObject(string name, bool building)
		{
			this.name = name;
			isAsset = building;
			transformField = new RectTransform();
			transformField.gameObjectField = this;
			components.Add(transformField);
			Engine.Register(this);
		}

		/// <summary>Makes an asset: a prefab that is not in the scene (the host's prefabs, Resources, placeholder prefabs).</summary>
		public static GameObject CreateAsset(string name)
		{
			return new GameObject(name, true);
		}

		internal void Activate()
		{
			isAsset = false;
			Engine.Wake(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return transformField; } }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return activeSelfField; } }
		public bool isStatic { get; set; }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset || !activeSelfField) return false;
				var p = transformField.parentField;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}
		internal bool InAssetTree
		{
			get { for (var t = transformField; t != null; t = t.parentField) if (t.gameObject.isAsset) return true; return false; }
		}
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			bool was = activeInHierarchy;
			activeSelfField = value;
			bool now = activeInHierarchy;
			if (was != now) Engine.ActiveChanged(this, now);
		}

		public Component AddComponent(Type type)
		{
			var c = AttachCopy(type);
			Placeholders.Fill(c);
			if (activeInHierarchy) Engine.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AttachCopy(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return transformField;
			var c = (Component)CreateInstance(type);
			c.gameObjectField = this;
			components.Add(c);
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { req.m_Type0, req.m_Type1 })
					if (t != null && !t.IsAbstract && GetComponent(t) == null) AttachCopy(t);
			return c;
		}

		internal void RemoveComponent(Component c) { components.Remove(c); }

		public Component GetComponent(Type type)
		{
			var c = components.FirstOrDefault(x => type.IsInstanceOfType(x) && !x.destroyed);
			if (c == null && placeholder && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type))
				c = AddComponent(type);
			return c;
		}
		public Component GetComponent(string type) { return components.FirstOrDefault(x => x.GetType().Name == type); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return components.Where(x => x is T && !x.destroyed).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return components.Where(x => type.IsInstanceOfType(x) && !x.destroyed).ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var found = GetComponentsInChildren<T>(includeInactive);
			if (found.Length > 0) return found[0];
			return placeholder ? GetComponent<T>() : default(T);
		}
		public Component GetComponentInChildren(Type type)
		{
			var found = SelfAndDescendants(false).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
			return found ?? (placeholder ? GetComponent(type) : null);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return SelfAndDescendants(includeInactive).SelectMany(g => g.components).Where(x => x is T && !x.destroyed).Cast<T>().ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transformField; t != null; t = t.parentField)
			{
				var c = t.gameObject.components.OfType<T>().FirstOrDefault();
				if (c != null) return c;
			}
			return default(T);
		}

		internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !activeSelfField) yield break;
			yield return this;
			foreach (var child in transformField.children.ToList())
				foreach (var g in child.gameObject.SelfAndDescendants(includeInactive)) yield return g;
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.Trim('/').Split('/');
				foreach (var root in Engine.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
				{
					var t = root.transform.Find(string.Join("/", parts.Skip(1)));
					if (parts.Length == 1) return root;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) { return Engine.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

		public void SendMessage(string methodName) { foreach (var c in components.ToList()) Engine.Call(c, methodName); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			bool was = activeInHierarchy;
			foreach (Transform child in transformField.children.ToList()) child.gameObject.DestroyNow();
			foreach (var c in components.ToList()) Engine.ComponentDestroyed(c, was);
			transformField.SetParentSilently(null);
			destroyed = true;
			foreach (var c in components) c.destroyed = true;
			Engine.Unregister(this);
		}

		internal bool Awakened { get { return awakened; } set { awakened = value; } }
	}
}
