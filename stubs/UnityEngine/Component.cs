// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectField;
		internal bool awoken, started, enabledState;

		public GameObject gameObject { get { return gameObjectField; } }
		public Transform transform { get { return gameObjectField.transform; } }
		public override string name { get { return gameObjectField != null ? gameObjectField.name : base.name; } set { if (gameObjectField != null) gameObjectField.name = value; else base.name = value; } }
		public string tag { get { return gameObjectField.tag; } set { gameObjectField.tag = value; } }
		public bool CompareTag(string t) { return gameObjectField.CompareTag(t); }

		public Component GetComponent(Type type) { return gameObjectField.GetComponent(type); }
		public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObjectField.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObjectField.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObjectField.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { gameObjectField.SendMessage(methodName); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (this is Transform) { gameObjectField.DestroyNow(); return; }
			Engine.ComponentDestroyed(this, gameObjectField.activeInHierarchy);
			gameObjectField.RemoveComponent(this);
			destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		bool enabledField = true;
		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value) return;
				enabledField = value;
				Engine.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return enabledField && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}
		public Coroutine StartCoroutine(string methodName)
		{
			var m = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(this, routine); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.StopAllCoroutines(this); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static new ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Object.CreateInstance(type); }
	}
}
