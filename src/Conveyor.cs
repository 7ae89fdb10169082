/*
 * Stores a conveyor's integer grid cell and its type, and `position` converts that cell to and
 * from IntVector3.
 */
using UnityEngine;
using System.Xml.Serialization;

public struct Conveyor {
    public int x;
    public int y;
    public int z;
    public ConveyorType type;

    public IntVector3 position {
        get { return new IntVector3(x, y, z); }
        set { x = value.x; y = value.y; z = value.z; }
    }
}
