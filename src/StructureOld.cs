/// <summary>
/// Record types for structure cells in an older format. StructureOld holds a cell position and
/// type, while StructureOldInfo adds an id and two neighbour bitmasks and answers face queries from
/// them. HasSurface tests one mask bit, and HasNeighbor combines an inner and an outer bit for a
/// cell beside a face. HasQuadrant merges two HasNeighbor results per axis for one quarter of a
/// face. All three read only the masks, never other cells.
/// </summary>
public struct StructureOld
{
	public int x;
	public int y;
	public int z;
	public StructureType type;
	public IntVector3 position { get { return new IntVector3(x, y, z); } }
}

public struct StructureOldInfo
{
	public int id;
	public int x;
	public int y;
	public int z;
	public StructureType type;
	/// <summary>
	/// Read only by the Top-face queries, at the same bit positions as neighbors.
	/// </summary>
	public int topNeighbors;
	/// <summary>
	/// Bit 9*d + 3*v + h marks a cell of the 3x3x3 block around this one: d runs from front (0) to
	/// back, v from bottom (0) to top, h from left (0) to right. Bit 13 is this cell; HasSurface
	/// uses front 4, bottom 10, left 12, right 14, back 22.
	/// </summary>
	public int neighbors;
	public IntVector3 position { get { return new IntVector3(x, y, z); } }
	
	/// <summary>
	/// True when the cell just past the face is clear; Front checks bit 4, so neighbors = 1
	/// &lt;&lt; 4 gives false.
	/// </summary>
	public bool HasSurface(Side3D side)
	{
		switch (side)
		{
		case Side3D.Top: return (topNeighbors & (1 << 16)) == 0;
		case Side3D.Bottom: return (neighbors & (1 << 10)) == 0;
		case Side3D.Left: return (neighbors & (1 << 12)) == 0;
		case Side3D.Right: return (neighbors & (1 << 14)) == 0;
		case Side3D.Front: return (neighbors & (1 << 4)) == 0;
		case Side3D.Back: return (neighbors & (1 << 22)) == 0;
		}
		// A side outside the six cases counts as having a surface.
		return true;
	}
	
	
	/// <summary>
	/// For the cell beside this face at the given 2D position, true when its bit in this cell's
	/// layer is clear or the bit one step outward past the face is set. Example: Front, Center with
	/// neighbors = 1 &lt;&lt; 13 gives false, since this cell is set and the front cell is clear;
	/// neighbors = 0 gives true.
	/// </summary>
	public bool HasNeighbor(Side3D side, Side2D neighbor)
	{
		switch (side)
		{
		// Reads topNeighbors: inner bits are its middle layer and outer bits one layer up; 2D
		// bottom is the front row.
		case Side3D.Top:
			switch (neighbor)
			{
			case Side2D.BottomLeft: return ((~topNeighbors & (1 << 3)) | (topNeighbors & (1 << 6))) != 0;
			case Side2D.Bottom: return ((~topNeighbors & (1 << 4)) | (topNeighbors & (1 << 7))) != 0;
			case Side2D.BottomRight: return ((~topNeighbors & (1 << 5)) | (topNeighbors & (1 << 8))) != 0;
			case Side2D.Left: return ((~topNeighbors & (1 << 12)) | (topNeighbors & (1 << 15))) != 0;
			case Side2D.Center: return ((~topNeighbors & (1 << 13)) | (topNeighbors & (1 << 16))) != 0;
			case Side2D.Right: return ((~topNeighbors & (1 << 14)) | (topNeighbors & (1 << 17))) != 0;
			case Side2D.TopLeft: return ((~topNeighbors & (1 << 21)) | (topNeighbors & (1 << 24))) != 0;
			case Side2D.Top: return ((~topNeighbors & (1 << 22)) | (topNeighbors & (1 << 25))) != 0;
			case Side2D.TopRight: return ((~topNeighbors & (1 << 23)) | (topNeighbors & (1 << 26))) != 0;
			}
			break;
		// 2D bottom is the back row and top the front row; outer bits sit one layer down.
		case Side3D.Bottom:
			switch (neighbor)
			{
			case Side2D.BottomLeft: return ((~neighbors & (1 << 21)) | (neighbors & (1 << 18))) != 0;
			case Side2D.Bottom: return ((~neighbors & (1 << 22)) | (neighbors & (1 << 19))) != 0;
			case Side2D.BottomRight: return ((~neighbors & (1 << 23)) | (neighbors & (1 << 20))) != 0;
			case Side2D.Left: return ((~neighbors & (1 << 12)) | (neighbors & (1 << 9))) != 0;
			case Side2D.Center: return ((~neighbors & (1 << 13)) | (neighbors & (1 << 10))) != 0;
			case Side2D.Right: return ((~neighbors & (1 << 14)) | (neighbors & (1 << 11))) != 0;
			case Side2D.TopLeft: return ((~neighbors & (1 << 3)) | (neighbors & (1 << 0))) != 0;
			case Side2D.Top: return ((~neighbors & (1 << 4)) | (neighbors & (1 << 1))) != 0;
			case Side2D.TopRight: return ((~neighbors & (1 << 5)) | (neighbors & (1 << 2))) != 0;
			}
			break;
		// 2D left is the back column and right the front; the outer bit is one step left.
		case Side3D.Left:
			switch (neighbor)
			{
			case Side2D.BottomLeft: return ((~neighbors & (1 << 19)) | (neighbors & (1 << 18))) != 0;
			case Side2D.Bottom: return ((~neighbors & (1 << 10)) | (neighbors & (1 << 9))) != 0;
			case Side2D.BottomRight: return ((~neighbors & (1 << 1)) | (neighbors & (1 << 0))) != 0;
			case Side2D.Left: return ((~neighbors & (1 << 22)) | (neighbors & (1 << 21))) != 0;
			case Side2D.Center: return ((~neighbors & (1 << 13)) | (neighbors & (1 << 12))) != 0;
			case Side2D.Right: return ((~neighbors & (1 << 4)) | (neighbors & (1 << 3))) != 0;
			case Side2D.TopLeft: return ((~neighbors & (1 << 25)) | (neighbors & (1 << 24))) != 0;
			case Side2D.Top: return ((~neighbors & (1 << 16)) | (neighbors & (1 << 15))) != 0;
			case Side2D.TopRight: return ((~neighbors & (1 << 7)) | (neighbors & (1 << 6))) != 0;
			}
			break;
		// 2D left is the front column and right the back; the outer bit is one step right.
		case Side3D.Right:
			switch (neighbor)
			{
			case Side2D.BottomLeft: return ((~neighbors & (1 << 1)) | (neighbors & (1 << 2))) != 0;
			case Side2D.Bottom: return ((~neighbors & (1 << 10)) | (neighbors & (1 << 11))) != 0;
			case Side2D.BottomRight: return ((~neighbors & (1 << 19)) | (neighbors & (1 << 20))) != 0;
			case Side2D.Left: return ((~neighbors & (1 << 4)) | (neighbors & (1 << 5))) != 0;
			case Side2D.Center: return ((~neighbors & (1 << 13)) | (neighbors & (1 << 14))) != 0;
			case Side2D.Right: return ((~neighbors & (1 << 22)) | (neighbors & (1 << 23))) != 0;
			case Side2D.TopLeft: return ((~neighbors & (1 << 7)) | (neighbors & (1 << 8))) != 0;
			case Side2D.Top: return ((~neighbors & (1 << 16)) | (neighbors & (1 << 17))) != 0;
			case Side2D.TopRight: return ((~neighbors & (1 << 25)) | (neighbors & (1 << 26))) != 0;
			}
			break;
		// Inner bits 9-17 are the middle layer; outer bits lie one layer toward the front (inner
		// minus 9), and 2D left and right follow h without mirroring.
		case Side3D.Front:
			switch (neighbor)
			{
			case Side2D.BottomLeft: return ((~neighbors & (1 << 9)) | (neighbors & (1 << 0))) != 0;
			case Side2D.Bottom: return ((~neighbors & (1 << 10)) | (neighbors & (1 << 1))) != 0;
			case Side2D.BottomRight: return ((~neighbors & (1 << 11)) | (neighbors & (1 << 2))) != 0;
			case Side2D.Left: return ((~neighbors & (1 << 12)) | (neighbors & (1 << 3))) != 0;
			case Side2D.Center: return ((~neighbors & (1 << 13)) | (neighbors & (1 << 4))) != 0;
			case Side2D.Right: return ((~neighbors & (1 << 14)) | (neighbors & (1 << 5))) != 0;
			case Side2D.TopLeft: return ((~neighbors & (1 << 15)) | (neighbors & (1 << 6))) != 0;
			case Side2D.Top: return ((~neighbors & (1 << 16)) | (neighbors & (1 << 7))) != 0;
			case Side2D.TopRight: return ((~neighbors & (1 << 17)) | (neighbors & (1 << 8))) != 0;
			}
			break;
		// Same inner bits as Front; outer bits are the inner bits plus 9.
		case Side3D.Back:
			switch (neighbor)
			{
			case Side2D.BottomLeft: return ((~neighbors & (1 << 9)) | (neighbors & (1 << 18))) != 0;
			case Side2D.Bottom: return ((~neighbors & (1 << 10)) | (neighbors & (1 << 19))) != 0;
			case Side2D.BottomRight: return ((~neighbors & (1 << 11)) | (neighbors & (1 << 20))) != 0;
			case Side2D.Left: return ((~neighbors & (1 << 12)) | (neighbors & (1 << 21))) != 0;
			case Side2D.Center: return ((~neighbors & (1 << 13)) | (neighbors & (1 << 22))) != 0;
			case Side2D.Right: return ((~neighbors & (1 << 14)) | (neighbors & (1 << 23))) != 0;
			case Side2D.TopLeft: return ((~neighbors & (1 << 15)) | (neighbors & (1 << 24))) != 0;
			case Side2D.Top: return ((~neighbors & (1 << 16)) | (neighbors & (1 << 25))) != 0;
			case Side2D.TopRight: return ((~neighbors & (1 << 17)) | (neighbors & (1 << 26))) != 0;
			}
			break;
		}
		// Reached for an unknown side or 2D position; the cell counts as a neighbour.
		return true;
	}
	
	/// <summary>
	/// Quadrant 1 is upper right, 2 upper left, 3 lower left and 4 lower right; each component ORs
	/// an edge neighbour with the diagonal between them. The x component holds the horizontal test
	/// even for the left quadrants, and any other quadrant value gives both false.
	/// </summary>
	public BoolVector2 HasQuadrant(Side3D side, int quadrant)
	{
		bool right = false;
		bool top = false;
		
		switch (quadrant)
		{
		case 1:
			right = HasNeighbor(side, Side2D.Right) || HasNeighbor(side, Side2D.TopRight);
			top = HasNeighbor(side, Side2D.Top) || HasNeighbor(side, Side2D.TopRight);
			break;
		case 2:
			right = HasNeighbor(side, Side2D.Left) || HasNeighbor(side, Side2D.TopLeft);
			top = HasNeighbor(side, Side2D.Top) || HasNeighbor(side, Side2D.TopLeft);
			break;
		case 3:
			right = HasNeighbor(side, Side2D.Left) || HasNeighbor(side, Side2D.BottomLeft);
			top = HasNeighbor(side, Side2D.Bottom) || HasNeighbor(side, Side2D.BottomLeft);
			break;
		case 4:
			right = HasNeighbor(side, Side2D.Right) || HasNeighbor(side, Side2D.BottomRight);
			top = HasNeighbor(side, Side2D.Bottom) || HasNeighbor(side, Side2D.BottomRight);
			break;
		}
		
		return new BoolVector2(right, top);
	}
}
