/*
 * Pairs a StructureShape with an IntBounds area in one serializable struct.
 */
using UnityEngine;

[System.Serializable]
public struct StructurePhysicsInfo {
    public StructureShape shape;
    public IntBounds area;
}
