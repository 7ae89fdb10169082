/*
 * Serializable data holder for a flag type with arrays of string keys and values.
 */
using UnityEngine;

[System.Serializable]
public class FlagInfo
{
	public FlagType type;
	public string[] keys;
    public string[] values;
}
