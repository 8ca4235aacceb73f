// Stand-in for the Unity engine: blank placeholders for the inspector wiring and the art that is not here.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		const int MaxDepth = 4;

		/// <summary>Gives each serialized Object field of a new component that is still null a blank object, named after the field.</summary>
		internal static void Fill(Component c)
		{
			if (c.GetType().Assembly == typeof(Object).Assembly) return;
			int depth = 0;
			for (var t = c.gameObject.transform; t != null && t.gameObject.placeholder; t = t.parent) depth++;
			foreach (var f in Object.SerializedFields(c.GetType()))
			{
				if (!typeof(Object).IsAssignableFrom(f.FieldType))
				{
					if (f.GetValue(c) == null) f.SetValue(c, Serialized(f.FieldType));
					continue;
				}
				var current = f.GetValue(c) as Object;
				if (current != null) continue;
				var blank = Make(f.FieldType, f.Name, c.gameObject, depth);
				if (blank != null) f.SetValue(c, blank);
			}
		}

		/// <summary>What Unity's serializer gives a null field: an empty array or list, a new event or [Serializable] object.</summary>
		static object Serialized(Type type)
		{
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			if (type.IsClass && !type.IsAbstract && type != typeof(string) && !(type.Namespace ?? "").StartsWith("System") && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
				return Activator.CreateInstance(type);
			return null;
		}

		static Object Make(Type type, string name, GameObject owner, int depth)
		{
			if (type == typeof(GameObject))
			{
				if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0) return Asset(name);
				if (depth >= MaxDepth) return null;
				return Child(name, owner).gameObject;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract || depth >= MaxDepth) return null;
				if (typeof(Transform).IsAssignableFrom(type)) return Child(name, owner).transform;
				return Child(name, owner).GetComponent(type);
			}
			return Blank(type, name);
		}

		static GameObject Child(string name, GameObject owner)
		{
			var go = new GameObject(name, true) { placeholder = true };
			go.transform.SetParentSilently(owner.transform);
			go.isAsset = false;
			return go;
		}

		/// <summary>A blank prefab: an asset outside the scene that becomes whatever its users ask of it.</summary>
		internal static GameObject Asset(string name)
		{
			var go = GameObject.CreateAsset(name);
			go.placeholder = true;
			return go;
		}

		/// <summary>A blank asset of an engine type (Sprite, AudioClip, Material, TextAsset...), or null for a type that can't be made blank.</summary>
		internal static Object Blank(Type type, string name)
		{
			if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			var o = (Object)Object.CreateInstance(type);
			o.name = name;
			return o;
		}
	}
}
