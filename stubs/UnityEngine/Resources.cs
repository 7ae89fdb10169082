// Stand-in for the Unity engine (UnityEngine.Resources): what the host registered under a path, else a file the project ships
// under a Resources folder beside the build (Resources/<path>.<ext>, as a TextAsset), else a blank placeholder named after it;
// not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		// Where the project's data files land in the build (the game project copies its Resources folder there).
		internal static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");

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
			else if (type == typeof(TextAsset) && ShippedFile(path) != null) blank = new TextAsset(File.ReadAllBytes(ShippedFile(path)));
			else blank = (Object)Activator.CreateInstance(type, true);
			blank.name = path.Substring(path.LastIndexOf('/') + 1);
			assets[key] = blank;
			return blank;
		}
		public static void UnloadUnusedAssets() { }

		static string ShippedFile(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(root, path));
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir, Path.GetFileName(path) + ".*");
			return files.Length > 0 ? files[0] : null;
		}
	}
}
