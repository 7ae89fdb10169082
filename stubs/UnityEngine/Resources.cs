// Stand-in for the Unity engine (UnityEngine.Resources): what the host registered under a path, else a blank placeholder named after it; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(GameObject)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			Object found;
			if (assets.TryGetValue(path, out found) && type.IsInstanceOfType(found)) return found;
			string key = path + "|" + type.Name;
			if (assets.TryGetValue(key, out found)) return found;
			Object blank;
			if (type == typeof(GameObject)) { var go = new GameObject(path); go.isAsset = true; blank = go; }
			else if (type == typeof(Shader)) blank = Shader.Find(path);
			else blank = (Object)Activator.CreateInstance(type, true);
			blank.name = path.Substring(path.LastIndexOf('/') + 1);
			assets[key] = blank;
			return blank;
		}
		public static void UnloadUnusedAssets() { }
	}
}
