/*
 * Keeps save data as key-value pairs in memory, each value an int, float, bool or string. The
 * first access to any static member loads SaveData.bin from the persistent data path through
 * Values, which also adds this component to SystemSingleton.systemObject. A read gives its default
 * when the key is missing or holds another type. Writes change memory only, until Save writes
 * every non-null pair back to the file.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using System.Collections.Generic;

//	セーブデータ（"Root/Game/PlayState" のようなパスで読み書きし、Save でファイルに書き出す）
public class IOSingleton : MonoBehaviour
{
	private static IOSingleton singleton = null;

	private Dictionary<string, object> values = new Dictionary<string, object>();

	private static string path
	{
		get { return Path.Combine(Application.persistentDataPath, "SaveData.bin"); }
	}

	private static Dictionary<string, object> Values
	{
		get
		{
			// The component is made on first use. If it is destroyed, Unity's overloaded == makes
			// this test true, so a fresh one is added and reloaded from the file, and writes that
			// were never saved are gone.
			if (singleton == null)
			{
				singleton = SystemSingleton.systemObject.AddComponent<IOSingleton>();
				singleton.Load();
			}
			return singleton.values;
		}
	}

	private void Load()
	{
		if (!File.Exists(path)) return;
		using (var reader = new BinaryReader(File.OpenRead(path)))
		{
			// The file holds an int32 count, then for each entry a string key, a one-char type tag
			// and the value. Any tag other than i, f or b is read as a string.
			for (int count = reader.ReadInt32(); count > 0; count--)
			{
				string key = reader.ReadString();
				switch (reader.ReadChar())
				{
				case 'i': values[key] = reader.ReadInt32(); break;
				case 'f': values[key] = reader.ReadSingle(); break;
				case 'b': values[key] = reader.ReadBoolean(); break;
				default: values[key] = reader.ReadString(); break;
				}
			}
		}
	}

	public static void Save()
	{
		// Null values have no tag and are dropped, so WriteString(key, null) leaves that key out
		// of the file from the next Save on.
		var all = Values.Where(pair => pair.Value != null).ToList();
		using (var writer = new BinaryWriter(File.Create(path)))
		{
			writer.Write(all.Count);
			foreach (var pair in all)
			{
				writer.Write(pair.Key);
				if (pair.Value is int) { writer.Write('i'); writer.Write((int)pair.Value); }
				else if (pair.Value is float) { writer.Write('f'); writer.Write((float)pair.Value); }
				else if (pair.Value is bool) { writer.Write('b'); writer.Write((bool)pair.Value); }
				else { writer.Write('s'); writer.Write((string)pair.Value); }
			}
		}
	}

	private static T Read<T>(string key, T def)
	{
		object value;
		// The stored type must match T exactly: a key written by WriteInt and read by ReadFloat
		// gives def, because a boxed int is not a float.
		return Values.TryGetValue(key, out value) && value is T ? (T)value : def;
	}

	public static int ReadInt(string key, int def) { return Read(key, def); }
	public static float ReadFloat(string key, float def) { return Read(key, def); }
	public static bool ReadBool(string key, bool def) { return Read(key, def); }
	public static string ReadString(string key, string def) { return Read(key, def); }

	public static void WriteInt(string key, int val) { Values[key] = val; }
	public static void WriteFloat(string key, float val) { Values[key] = val; }
	public static void WriteBool(string key, bool val) { Values[key] = val; }
	public static void WriteString(string key, string val) { Values[key] = val; }

	//	パス以下をすべて消す
	public static void ClearAll(string pathPrefix)
	{
		// ToList copies the keys first, because removing entries while enumerating Keys would
		// throw. This is a plain prefix match, so "Root/Game" also clears "Root/GameX/...".
		foreach (string key in Values.Keys.Where(k => k.StartsWith(pathPrefix)).ToList())
		{
			Values.Remove(key);
		}
	}
}
