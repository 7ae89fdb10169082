/*
 * Holds two serializable counts, one for physics entries and one for renderer entries.
 */
using UnityEngine;

[System.Serializable]
public struct StructureBufferInfo {
	public int physicsCount;
	public int rendererCount;
}
