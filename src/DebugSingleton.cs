/*
 * Stores the latest int or bool for each key in static dictionaries. Writing an existing key
 * overwrites it, and perFrame and visible have no effect here.
 */
using System.Collections.Generic;

//	デバッグ用の値（キーごとに最後に書かれた値）
public static class DebugSingleton
{
	public static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

	public static void WriteInt(string key, int value, bool perFrame, bool visible)
	{
		ints[key] = value;
	}

	public static readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

	public static void WriteBool(string key, bool value)
	{
		bools[key] = value;
	}
}
