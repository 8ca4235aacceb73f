// Stand-in for the Unity engine: Resources, which the host fills with the project's prefabs; anything else is a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Puts an asset where Resources.Load finds it, as the project's Resources folder would hold it.</summary>
		public static void Register(string path, Object asset) { assets[path] = asset; }

		public static Object Load(string path) { return Load(path, typeof(GameObject)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			if (assets.TryGetValue(path, out var found) && type.IsInstanceOfType(found)) return found;
			var name = path.Substring(path.LastIndexOf('/') + 1);
			Object blank = type == typeof(GameObject) || type == typeof(Object) ? Placeholders.Asset(name) : Placeholders.Blank(type, name);
			if (blank != null) assets[path] = blank;
			return blank;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}
}
