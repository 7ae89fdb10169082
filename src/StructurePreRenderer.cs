/*
 * Turns a list of placed structure blocks into render batches of face cells, and picks a tile
 * index for each corner quadrant of each visible face. CreateRendererInfo first builds one
 * InternalInfo per block. CheckNeighbors then records, in per-block bit masks, which of the 26
 * surrounding positions hide a face. CreateGroup merges the blocks into runs along Z, then Y, then
 * X, and each resulting group gets its own in-group masks from CheckGroupNeighbors before
 * CreateRendererInfos emits its cells. Blocks whose skin has several frames become chained
 * per-frame batches, while the rest of a group share one static batch.
 */
using System.Collections.Generic;
using UnityEngine;

public class StructurePreRenderer : MonoBehaviour {

	/// <summary>
	/// Bit flags that choose which faces CreateRendererCells emits. All (127) is the sum of the
	/// seven single-face bits, and CreateRendererInfo always passes All.
	/// </summary>
	[System.Flags]
	private enum Side3Ds {
		Top = 1,
		Bottom = 2,
		Left = 4,
		Right = 8,
		Front = 16,
		Back = 32,
		Slope = 64,
		All = 127
	}

	/// <summary>
	/// Names the axis along which CreateGroup joins adjacent items. That axis is the last sort key,
	/// so neighbours along it end up next to each other after sorting.
	/// </summary>
	private enum SortMode {
		SortX,
		SortY,
		SortZ
	}

	/// <summary>
	/// Result of a quadrant test, mapped by EdgeTypeToInt to one of five tile indices. Both means
	/// both straight neighbours pass, Vertical or Horizontal means only one does, Cornor means only
	/// the diagonal does, and None covers the rest.
	/// </summary>
	private enum EdgeType {
		Both,
		Vertical,
		Horizontal,
		Cornor,
		None
	}

	/// <summary>
	/// A run or box of blocks produced by CreateGroup. infos holds the members in merge order, and
	/// first and last are its first and last entries, whose positions give the render area.
	/// </summary>
	private class InternalGroup {

		public InternalInfo first;
		public InternalInfo last;
		public InternalInfo[] infos;
		
	}

	/// <summary>
	/// Per-block working record. Its bit masks use a 3x3x3 index where the block at offset (dx, dy,
	/// dz) maps to (dx+1) + 3(dy+1) + 9(dz+1). So 13 is the block itself, 16 is above, 10 below, 12
	/// at -X, 14 at +X, 4 at -Z and 22 at +Z.
	/// </summary>
	private class InternalInfo {
		
		public int x, y, z;
		private int mLayer;
		/// <summary>
		/// A bit is set when the block at that offset hides this block's face there, as judged by
		/// IsNeighbor; CheckNeighbors fills it from every nearby block.
		/// </summary>
		public int exists;
		/// <summary>
		/// Same test as exists, but only against members of this block's own group;
		/// CheckGroupNeighbors fills it.
		/// </summary>
		public int groupNeighbors;
		/// <summary>
		/// Subset of exists: a bit is set only when this block's skin layerMask lacks the other
		/// block's layer. NeighborQuadrant reads it to choose border tiles.
		/// </summary>
		public int neighbors;
		
		/// <summary>
		/// Packs the coordinates into a new IntVector3 on each read, for offset arithmetic and
		/// group bounds.
		/// </summary>
		public IntVector3 position {
			get {
				return new IntVector3(x, y, z);
			}
		}
		
		/// <summary>
		/// Clamped to 0..15 on set, so a stored layer always fits the 16-slot animations array in
		/// CreateRendererInfos; skins still needs an entry for each value used.
		/// </summary>
		public int layer {
			get {
				return mLayer;
			}
			set {
				mLayer = Mathf.Clamp(value, 0, 15);
			}
		}
	
		/// <summary>
		/// Gives the mask bit of the block directly across the given face; for example, Top gives
		/// 16, which is offset (0, +1, 0). Any other side gives 0.
		/// </summary>
		private int SurfaceNeighborToInt(Side3D side) {
			switch (side) {
			case Side3D.Top:
				return 16;
			case Side3D.Bottom:
				return 10;
			case Side3D.Left:
				return 12;
			case Side3D.Right:
				return 14;
			case Side3D.Front:
				return 4;
			case Side3D.Back:
				return 22;
			}
			return 0;
		}
		
		/// <summary>
		/// Gives the mask bit of a block in the face's own plane, laid out as a 3x3 grid seen from
		/// that face, where Center is the block itself (13). Example: for Top, TopRight is 23,
		/// which is offset (+1, 0, +1). Unmatched input gives -1.
		/// </summary>
		private int SideNeighborToInt(Side3D side, Side2D neighbor) {
			switch (side) {
			case Side3D.Top:
				switch (neighbor) {
				case Side2D.BottomLeft:      return  3;
				case Side2D.Bottom:          return  4;
				case Side2D.BottomRight:     return  5;
				case Side2D.Left:            return 12;
				case Side2D.Center:          return 13;
				case Side2D.Right:           return 14;
				case Side2D.TopLeft:         return 21;
				case Side2D.Top:             return 22;
				case Side2D.TopRight:        return 23;
				}
				break;
			case Side3D.Bottom:
				switch (neighbor) {
				case Side2D.BottomLeft:      return 21;
				case Side2D.Bottom:          return 22;
				case Side2D.BottomRight:     return 23;
				case Side2D.Left:            return 12;
				case Side2D.Center:          return 13;
				case Side2D.Right:           return 14;
				case Side2D.TopLeft:         return  3;
				case Side2D.Top:             return  4;
				case Side2D.TopRight:        return  5;
				}
				break;
			case Side3D.Left:
				switch (neighbor) {
				case Side2D.BottomLeft:      return 19;
				case Side2D.Bottom:          return 10;
				case Side2D.BottomRight:     return  1;
				case Side2D.Left:            return 22;
				case Side2D.Center:          return 13;
				case Side2D.Right:           return  4;
				case Side2D.TopLeft:         return 25;
				case Side2D.Top:             return 16;
				case Side2D.TopRight:        return  7;
				}
				break;
			case Side3D.Right:
				switch (neighbor) {
				case Side2D.BottomLeft:      return  1;
				case Side2D.Bottom:          return 10;
				case Side2D.BottomRight:     return 19;
				case Side2D.Left:            return  4;
				case Side2D.Center:          return 13;
				case Side2D.Right:           return 22;
				case Side2D.TopLeft:         return  7;
				case Side2D.Top:             return 16;
				case Side2D.TopRight:        return 25;
				}
				break;
			case Side3D.Front:
				switch (neighbor) {
				case Side2D.BottomLeft:      return  9;
				case Side2D.Bottom:          return 10;
				case Side2D.BottomRight:     return 11;
				case Side2D.Left:            return 12;
				case Side2D.Center:          return 13;
				case Side2D.Right:           return 14;
				case Side2D.TopLeft:         return 15;
				case Side2D.Top:             return 16;
				case Side2D.TopRight:        return 17;
				}
				break;
			case Side3D.Back:
				switch (neighbor) {
				case Side2D.BottomLeft:      return  9;
				case Side2D.Bottom:          return 10;
				case Side2D.BottomRight:     return 11;
				case Side2D.Left:            return 12;
				case Side2D.Center:          return 13;
				case Side2D.Right:           return 14;
				case Side2D.TopLeft:         return 15;
				case Side2D.Top:             return 16;
				case Side2D.TopRight:        return 17;
				}
				break;
			}
			return -1;
		}

		/// <summary>
		/// Gives the mask bit of the block one layer outside the face, one step further along the
		/// face normal than SideNeighborToInt, so Center is the block directly across the face.
		/// Example: for Top, TopRight is 26, which is offset (+1, +1, +1).
		/// </summary>
		private int CrossNeighborToInt(Side3D side, Side2D neighbor) {
			switch (side) {
			case Side3D.Top:
				switch (neighbor) {
				case Side2D.BottomLeft:      return  6;
				case Side2D.Bottom:          return  7;
				case Side2D.BottomRight:     return  8;
				case Side2D.Left:            return 15;
				case Side2D.Center:          return 16;
				case Side2D.Right:           return 17;
				case Side2D.TopLeft:         return 24;
				case Side2D.Top:             return 25;
				case Side2D.TopRight:        return 26;
				}
				break;
			case Side3D.Bottom:
				switch (neighbor) {
				case Side2D.BottomLeft:      return 18;
				case Side2D.Bottom:          return 19;
				case Side2D.BottomRight:     return 20;
				case Side2D.Left:            return  9;
				case Side2D.Center:          return 10;
				case Side2D.Right:           return 11;
				case Side2D.TopLeft:         return  0;
				case Side2D.Top:             return  1;
				case Side2D.TopRight:        return  2;
				}
				break;
			case Side3D.Left:
				switch (neighbor) {
				case Side2D.BottomLeft:      return 18;
				case Side2D.Bottom:          return  9;
				case Side2D.BottomRight:     return  0;
				case Side2D.Left:            return 21;
				case Side2D.Center:          return 12;
				case Side2D.Right:           return  3;
				case Side2D.TopLeft:         return 24;
				case Side2D.Top:             return 15;
				case Side2D.TopRight:        return  6;
				}
				break;
			case Side3D.Right:
				switch (neighbor) {
				case Side2D.BottomLeft:      return  2;
				case Side2D.Bottom:          return 11;
				case Side2D.BottomRight:     return 20;
				case Side2D.Left:            return  5;
				case Side2D.Center:          return 14;
				case Side2D.Right:           return 23;
				case Side2D.TopLeft:         return  8;
				case Side2D.Top:             return 17;
				case Side2D.TopRight:        return 26;
				}
				break;
			case Side3D.Front:
				switch (neighbor) {
				case Side2D.BottomLeft:      return  0;
				case Side2D.Bottom:          return  1;
				case Side2D.BottomRight:     return  2;
				case Side2D.Left:            return  3;
				case Side2D.Center:          return  4;
				case Side2D.Right:           return  5;
				case Side2D.TopLeft:         return  6;
				case Side2D.Top:             return  7;
				case Side2D.TopRight:        return  8;
				}
				break;
			case Side3D.Back:
				switch (neighbor) {
				case Side2D.BottomLeft:      return 18;
				case Side2D.Bottom:          return 19;
				case Side2D.BottomRight:     return 20;
				case Side2D.Left:            return 21;
				case Side2D.Center:          return 22;
				case Side2D.Right:           return 23;
				case Side2D.TopLeft:         return 24;
				case Side2D.Top:             return 25;
				case Side2D.TopRight:        return 26;
				}
				break;
			}
			return -1;
		}
		
		/// <summary>
		/// True when no block across this face hides it, that is, when the exists bit for the
		/// facing offset is clear.
		/// </summary>
		public bool HasSurface(Side3D side) {
			return (~exists & (1 << SurfaceNeighborToInt(side))) != 0;
		}
	
		/// <summary>
		/// Counts as a hit when the outward diagonal position has its neighbors bit set, or when
		/// the in-plane position has its neighbors bit clear.
		/// </summary>
		private bool HasNeighbor(Side3D side, Side2D neighbor) {
			return (((neighbors & (1 << CrossNeighborToInt(side, neighbor))) | (~neighbors & (1 << SideNeighborToInt(side, neighbor)))) != 0);
		}
	
		/// <summary>
		/// Quadrant 1 is top-right, 2 top-left, 3 bottom-left and 4 bottom-right of the face. Any
		/// other value leaves all three tests false and returns None.
		/// </summary>
		public EdgeType NeighborQuadrant(Side3D side, int quadrant) {
			bool useCorner = false, useStraight1 = false, useStraight2 = false; 
			switch (quadrant) {
			case 1:
				useCorner = HasNeighbor(side, Side2D.TopRight);
				useStraight1 = HasNeighbor(side, Side2D.Right);
				useStraight2 = HasNeighbor(side, Side2D.Top);
				break;
			case 2:
				useCorner = HasNeighbor(side, Side2D.TopLeft);
				useStraight1 = HasNeighbor(side, Side2D.Left);
				useStraight2 = HasNeighbor(side, Side2D.Top);
				break;
			case 3:
				useCorner = HasNeighbor(side, Side2D.BottomLeft);
				useStraight1 = HasNeighbor(side, Side2D.Left);
				useStraight2 = HasNeighbor(side, Side2D.Bottom);
				break;
			case 4:
				useCorner = HasNeighbor(side, Side2D.BottomRight);
				useStraight1 = HasNeighbor(side, Side2D.Right);
				useStraight2 = HasNeighbor(side, Side2D.Bottom);
				break;
			}
			// Straight hits win over the diagonal. Right or Left alone gives Vertical, Top or
			// Bottom alone gives Horizontal, and Cornor applies only when neither straight hits.
			// Example: quadrant 1 with Top hit and Right not gives Horizontal, whatever TopRight
			// says.
			return useStraight1 ? (useStraight2 ? EdgeType.Both : EdgeType.Vertical) : (useStraight2 ? EdgeType.Horizontal : (useCorner ? EdgeType.Cornor : EdgeType.None));
		}
		
		/// <summary>
		/// True when a block hides this face but is not in the same group; CreateRendererCells then
		/// switches to the hidden tile set. The result is only meaningful after CheckGroupNeighbors
		/// has run for the group.
		/// </summary>
		public bool HasEdge(Side3D side) {
			return (((exists & ~groupNeighbors) & (1 << SurfaceNeighborToInt(side))) != 0);
		}

		/// <summary>
		/// True when either the outward diagonal or the in-plane position has its exists bit clear,
		/// so not both of those positions hide this face.
		/// </summary>
		private bool EdgeNeighbor(Side3D side, Side2D neighbor) {
			return (((~exists & (1 << CrossNeighborToInt(side, neighbor))) | (~exists & (1 << SideNeighborToInt(side, neighbor)))) != 0);
		}
		
		/// <summary>
		/// Same quadrant layout and precedence as NeighborQuadrant, but each test is EdgeNeighbor
		/// on exists.
		/// </summary>
		public EdgeType EdgeQuadrant(Side3D side, int quadrant) {
			bool useCorner = false, useStraight1 = false, useStraight2 = false; 
			switch (quadrant) {
			case 1:
				useCorner = EdgeNeighbor(side, Side2D.TopRight);
				useStraight1 = EdgeNeighbor(side, Side2D.Right);
				useStraight2 = EdgeNeighbor(side, Side2D.Top);
				break;
			case 2:
				useCorner = EdgeNeighbor(side, Side2D.TopLeft);
				useStraight1 = EdgeNeighbor(side, Side2D.Left);
				useStraight2 = EdgeNeighbor(side, Side2D.Top);
				break;
			case 3:
				useCorner = EdgeNeighbor(side, Side2D.BottomLeft);
				useStraight1 = EdgeNeighbor(side, Side2D.Left);
				useStraight2 = EdgeNeighbor(side, Side2D.Bottom);
				break;
			case 4:
				useCorner = EdgeNeighbor(side, Side2D.BottomRight);
				useStraight1 = EdgeNeighbor(side, Side2D.Right);
				useStraight2 = EdgeNeighbor(side, Side2D.Bottom);
				break;
			}
			return useStraight1 ? (useStraight2 ? EdgeType.Both : EdgeType.Vertical) : (useStraight2 ? EdgeType.Horizontal : (useCorner ? EdgeType.Cornor : EdgeType.None));
		}
		
	}

	/// <summary>
	/// Order matters: neighbor masks must exist before any cells are built, and each group's
	/// in-group masks are computed just before its cells because HasEdge reads them. Empty input
	/// yields an empty array, since every grouping pass returns an empty list.
	/// </summary>
	public static StructureRendererInfo[] CreateRendererInfo(Structure[] structures, StructureSkin[] skins) {
		InternalInfo[] infos = CreateInfos(structures);
		CheckNeighbors(skins, infos);
		// Joins runs along Z first, then stacks matching Z runs along Y, then stacks matching
		// slabs along X. A merged group is therefore a box only when every part has the same
		// extent and skin.
		var groups = CreateGroup(CreateGroup(CreateGroup(infos, SortMode.SortZ, skins), SortMode.SortY, skins), SortMode.SortX, skins);
		List<StructureRendererInfo> rinfos = new List<StructureRendererInfo>();
		foreach (InternalGroup group in groups) {
			CheckGroupNeighbors(skins, group);
			CreateRendererInfos(rinfos, group, skins, Side3Ds.All);
		}
		return rinfos.ToArray();
	}

	/// <summary>
	/// Builds the batches for one group. Blocks whose skin has a single frame go into one static
	/// batch, while blocks of animated skins are bucketed by layer and emitted once per frame.
	/// </summary>
	private static void CreateRendererInfos(List<StructureRendererInfo> rinfos, InternalGroup group, StructureSkin[] skins, Side3Ds sides) {
		List<StructureRendererCell> cells = new List<StructureRendererCell>(group.infos.Length * 24);
		// Indexed by layer; the layer setter's clamp to 0..15 keeps every index inside these 16
		// slots.
		List<InternalInfo>[] animations = new List<InternalInfo>[16];
		foreach (InternalInfo info in group.infos) {
			// A skin with more than one frame is treated as animated and deferred to the per-frame
			// loop below.
			if (skins[info.layer].frames.Length > 1) {
				if (animations[info.layer] == null) {
					animations[info.layer] = new List<InternalInfo>(group.infos.Length);
				}
				animations[info.layer].Add(info);
			} else {
				CreateRendererCells(cells, info, skins, skins[info.layer].frames[0], sides);
			}
		}
		for (int i = 0; i < animations.Length; i++) {
			if (animations[i] != null) {
				// Frames are appended in reverse, so each batch points at the one added before it,
				// which is the next frame. The first batch added (the last frame) points ahead to
				// where frame 0 will land. Example: with 5 existing batches and 3 frames, frame 2
				// goes to slot 5 with next 7, frame 1 to slot 6 with next 5, and frame 0 to slot 7
				// with next 6.
				int next = rinfos.Count + skins[i].frames.Length - 1;
				for (int j = skins[i].frames.Length - 1; j >= 0; j--) {
					var ncells = new List<StructureRendererCell>(animations.Length * 24);
					foreach (InternalInfo info in animations[i]) {
						CreateRendererCells(ncells, info, skins, skins[i].frames[j], sides);
					}
					// A frame that yields no cells adds no batch, and next keeps pointing at the
					// last batch that was added.
					if (ncells.Count > 0) {
						var ninfo = new StructureRendererInfo();
						ninfo.cells = ncells.ToArray();
						// The area spans the group's first and last block positions and is the
						// same for every batch of the group.
						ninfo.area = new IntBounds(group.first.position, group.last.position);
						ninfo.next = next;
						ninfo.period = skins[i].frames[j].period;
						rinfos.Add(ninfo);
						next = rinfos.Count - 1;
					}
				}
			}
		}
		// The static batch is added only when it has cells; it gets next -1 and period 0, unlike
		// the animated batches.
		if (cells.Count > 0) {
			var ninfo = new StructureRendererInfo();
			ninfo.cells = cells.ToArray();
			ninfo.area = new IntBounds(group.first.position, group.last.position);
			ninfo.next = -1;
			ninfo.period = 0;
			rinfos.Add(ninfo);
		}
	}

	/// <summary>
	/// Maps an EdgeType to one of five tile indices; None and any unmatched value give n.
	/// </summary>
	private static int EdgeTypeToInt(EdgeType t, int n, int c, int v, int h, int b) {
		switch (t) {
		case EdgeType.Cornor:       return c;
		case EdgeType.Vertical:     return v;
		case EdgeType.Horizontal:   return h;
		case EdgeType.Both:         return b;
		}
		return n;
	}
	
	/// <summary>
	/// Adds at most one cell per requested face of a block. A face where the shape is full uses
	/// per-quadrant tiles: the hidden set when HasEdge holds, the normal set when HasSurface holds,
	/// and no cell otherwise. A face where the shape slants uses one tile for all quadrants, and a
	/// face listed for neither gets no cell.
	/// </summary>
	private static void CreateRendererCells(List<StructureRendererCell> cells, InternalInfo info, StructureSkin[] skins, StructureSkinFrame frame, Side3Ds sides) {
		// Left face: full for Box, RSlope and TransparentBox, uniform for FSlope and BSlope, and
		// none for LSlope.
		if ((sides & Side3Ds.Left) == Side3Ds.Left) {
			switch (skins[info.layer].shape) {
			case StructureShape.Box :
			case StructureShape.RSlope :
			case StructureShape.TransparentBox :
				// Because of the shape test, a TransparentBox never takes the hidden branch and
				// always falls through to the HasSurface test.
				if (info.HasEdge(Side3D.Left) && skins[info.layer].shape != StructureShape.TransparentBox) {
					StructureRendererCell cell = new StructureRendererCell();
					// Each quadrant picks its tile independently through EdgeQuadrant; for
					// example, a quadrant reporting Both uses hiddenBorderB.
					cell.index1 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Left, 1), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index2 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Left, 2), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index3 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Left, 3), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index4 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Left, 4), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Left;
					cells.Add(cell);
				} else if (info.HasSurface(Side3D.Left)) {
					StructureRendererCell cell = new StructureRendererCell();
					// Normal face: quadrants use NeighborQuadrant against the side tile set, so
					// None gives the plain side tile.
					cell.index1 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Left, 1), frame.side, frame.sideBorderC, frame.sideBorderV, frame.sideBorderH, frame.sideBorderB);
					cell.index2 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Left, 2), frame.side, frame.sideBorderC, frame.sideBorderV, frame.sideBorderH, frame.sideBorderB);
					cell.index3 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Left, 3), frame.side, frame.sideBorderC, frame.sideBorderV, frame.sideBorderH, frame.sideBorderB);
					cell.index4 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Left, 4), frame.side, frame.sideBorderC, frame.sideBorderV, frame.sideBorderH, frame.sideBorderB);
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Left;
					cells.Add(cell);
				}
				break;
			// Slanted on this axis: all four quadrants get hiddenEdge when HasEdge holds, and the
			// side tile otherwise, with no HasSurface test.
			case StructureShape.FSlope :
			case StructureShape.BSlope :
				if (info.HasEdge(Side3D.Left) && skins[info.layer].shape != StructureShape.TransparentBox) {
					StructureRendererCell cell = new StructureRendererCell();
					cell.index1 = frame.hiddenEdge;
					cell.index2 = frame.hiddenEdge;
					cell.index3 = frame.hiddenEdge;
					cell.index4 = frame.hiddenEdge;
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Left;
					cells.Add(cell);
				} else {
					StructureRendererCell cell = new StructureRendererCell();
					cell.index1 = frame.side;
					cell.index2 = frame.side;
					cell.index3 = frame.side;
					cell.index4 = frame.side;
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Left;
					cells.Add(cell);
				}
				break;
			}
		}
		
		// Right face: full for Box, LSlope and TransparentBox, uniform for FSlope and BSlope, and
		// none for RSlope.
		if ((sides & Side3Ds.Right) == Side3Ds.Right) {
			switch (skins[info.layer].shape) {
			case StructureShape.Box :
			case StructureShape.LSlope :
			case StructureShape.TransparentBox :
				if (info.HasEdge(Side3D.Right) && skins[info.layer].shape != StructureShape.TransparentBox) {
					StructureRendererCell cell = new StructureRendererCell();
					cell.index1 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Right, 1), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index2 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Right, 2), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index3 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Right, 3), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index4 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Right, 4), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Right;
					cells.Add(cell);
				} else if (info.HasSurface(Side3D.Right)) {
					StructureRendererCell cell = new StructureRendererCell();
					cell.index1 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Right, 1), frame.side, frame.sideBorderC, frame.sideBorderV, frame.sideBorderH, frame.sideBorderB);
					cell.index2 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Right, 2), frame.side, frame.sideBorderC, frame.sideBorderV, frame.sideBorderH, frame.sideBorderB);
					cell.index3 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Right, 3), frame.side, frame.sideBorderC, frame.sideBorderV, frame.sideBorderH, frame.sideBorderB);
					cell.index4 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Right, 4), frame.side, frame.sideBorderC, frame.sideBorderV, frame.sideBorderH, frame.sideBorderB);
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Right;
					cells.Add(cell);
				}
				break;
			case StructureShape.FSlope :
			case StructureShape.BSlope :
				if (info.HasEdge(Side3D.Right) && skins[info.layer].shape != StructureShape.TransparentBox) {
					StructureRendererCell cell = new StructureRendererCell();
					cell.index1 = frame.hiddenEdge;
					cell.index2 = frame.hiddenEdge;
					cell.index3 = frame.hiddenEdge;
					cell.index4 = frame.hiddenEdge;
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Right;
					cells.Add(cell);
				} else {
					StructureRendererCell cell = new StructureRendererCell();
					cell.index1 = frame.side;
					cell.index2 = frame.side;
					cell.index3 = frame.side;
					cell.index4 = frame.side;
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Right;
					cells.Add(cell);
				}
				break;
			}
		}

		// Front face: full for Box, BSlope and TransparentBox, uniform for LSlope and RSlope, and
		// none for FSlope.
		if ((sides & Side3Ds.Front) == Side3Ds.Front) {
			switch (skins[info.layer].shape) {
			case StructureShape.Box :
			case StructureShape.BSlope :
			case StructureShape.TransparentBox :
				if (info.HasEdge(Side3D.Front) && skins[info.layer].shape != StructureShape.TransparentBox) {
					StructureRendererCell cell = new StructureRendererCell();
					cell.index1 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Front, 1), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index2 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Front, 2), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index3 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Front, 3), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index4 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Front, 4), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Front;
					cells.Add(cell);
				} else if (info.HasSurface(Side3D.Front)) {
					StructureRendererCell cell = new StructureRendererCell();
					cell.index1 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Front, 1), frame.side, frame.sideBorderC, frame.sideBorderV, frame.sideBorderH, frame.sideBorderB);
					cell.index2 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Front, 2), frame.side, frame.sideBorderC, frame.sideBorderV, frame.sideBorderH, frame.sideBorderB);
					cell.index3 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Front, 3), frame.side, frame.sideBorderC, frame.sideBorderV, frame.sideBorderH, frame.sideBorderB);
					cell.index4 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Front, 4), frame.side, frame.sideBorderC, frame.sideBorderV, frame.sideBorderH, frame.sideBorderB);
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Front;
					cells.Add(cell);
				}
				break;
			case StructureShape.LSlope :
			case StructureShape.RSlope :
				if (info.HasEdge(Side3D.Front) && skins[info.layer].shape != StructureShape.TransparentBox) {
					StructureRendererCell cell = new StructureRendererCell();
					cell.index1 = frame.hiddenEdge;
					cell.index2 = frame.hiddenEdge;
					cell.index3 = frame.hiddenEdge;
					cell.index4 = frame.hiddenEdge;
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Front;
					cells.Add(cell);
				} else {
					StructureRendererCell cell = new StructureRendererCell();
					cell.index1 = frame.side;
					cell.index2 = frame.side;
					cell.index3 = frame.side;
					cell.index4 = frame.side;
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Front;
					cells.Add(cell);
				}
				break;
			}
		}
		
		// Back face: full for Box, FSlope and TransparentBox, uniform for LSlope and RSlope, and
		// none for BSlope.
		if ((sides & Side3Ds.Back) == Side3Ds.Back) {
			switch (skins[info.layer].shape) {
			case StructureShape.Box :
			case StructureShape.FSlope :
			case StructureShape.TransparentBox :
				if (info.HasEdge(Side3D.Back) && skins[info.layer].shape != StructureShape.TransparentBox) {
					StructureRendererCell cell = new StructureRendererCell();
					cell.index1 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Back, 1), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index2 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Back, 2), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index3 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Back, 3), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index4 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Back, 4), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Back;
					cells.Add(cell);
				} else if (info.HasSurface(Side3D.Back)) {
					StructureRendererCell cell = new StructureRendererCell();
					cell.index1 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Back, 1), frame.side, frame.sideBorderC, frame.sideBorderV, frame.sideBorderH, frame.sideBorderB);
					cell.index2 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Back, 2), frame.side, frame.sideBorderC, frame.sideBorderV, frame.sideBorderH, frame.sideBorderB);
					cell.index3 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Back, 3), frame.side, frame.sideBorderC, frame.sideBorderV, frame.sideBorderH, frame.sideBorderB);
					cell.index4 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Back, 4), frame.side, frame.sideBorderC, frame.sideBorderV, frame.sideBorderH, frame.sideBorderB);
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Back;
					cells.Add(cell);
				}
				break;
			case StructureShape.LSlope :
			case StructureShape.RSlope :
				if (info.HasEdge(Side3D.Back) && skins[info.layer].shape != StructureShape.TransparentBox) {
					StructureRendererCell cell = new StructureRendererCell();
					cell.index1 = frame.hiddenEdge;
					cell.index2 = frame.hiddenEdge;
					cell.index3 = frame.hiddenEdge;
					cell.index4 = frame.hiddenEdge;
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Back;
					cells.Add(cell);
				} else {
					StructureRendererCell cell = new StructureRendererCell();
					cell.index1 = frame.side;
					cell.index2 = frame.side;
					cell.index3 = frame.side;
					cell.index4 = frame.side;
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Back;
					cells.Add(cell);
				}
				break;
			}
		}
		
		// Top face only for Box and TransparentBox; slope shapes get no Top cell here, only the
		// Slope cell further down.
		if ((sides & Side3Ds.Top) == Side3Ds.Top) {
			switch (skins[info.layer].shape) {
			case StructureShape.Box :
			case StructureShape.TransparentBox :
				if (info.HasEdge(Side3D.Top) && skins[info.layer].shape != StructureShape.TransparentBox) {
					StructureRendererCell cell = new StructureRendererCell();
					cell.index1 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Top, 1), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index2 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Top, 2), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index3 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Top, 3), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index4 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Top, 4), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Top;
					cells.Add(cell);
				} else if (info.HasSurface(Side3D.Top)) {
					StructureRendererCell cell = new StructureRendererCell();
					// Same rules as the side faces, but with the top tile set.
					cell.index1 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Top, 1), frame.top, frame.topBorderC, frame.topBorderV, frame.topBorderH, frame.topBorderB);
					cell.index2 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Top, 2), frame.top, frame.topBorderC, frame.topBorderV, frame.topBorderH, frame.topBorderB);
					cell.index3 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Top, 3), frame.top, frame.topBorderC, frame.topBorderV, frame.topBorderH, frame.topBorderB);
					cell.index4 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Top, 4), frame.top, frame.topBorderC, frame.topBorderV, frame.topBorderH, frame.topBorderB);
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Top;
					cells.Add(cell);
				}
				break;
			}
		}
		
		// Bottom face is considered for all six shapes and uses the bottom tile set in the normal
		// case.
		if ((sides & Side3Ds.Bottom) == Side3Ds.Bottom) {
			switch (skins[info.layer].shape) {
			case StructureShape.Box :
			case StructureShape.FSlope :
			case StructureShape.BSlope :
			case StructureShape.LSlope :
			case StructureShape.RSlope :
			case StructureShape.TransparentBox :
				if (info.HasEdge(Side3D.Bottom) && skins[info.layer].shape != StructureShape.TransparentBox) {
					StructureRendererCell cell = new StructureRendererCell();
					cell.index1 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Bottom, 1), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index2 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Bottom, 2), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index3 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Bottom, 3), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.index4 = EdgeTypeToInt(info.EdgeQuadrant(Side3D.Bottom, 4), frame.hidden, frame.hiddenBorderC, frame.hiddenBorderV, frame.hiddenBorderH, frame.hiddenBorderB);
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Bottom;
					cells.Add(cell);
				} else if (info.HasSurface(Side3D.Bottom)) {
					StructureRendererCell cell = new StructureRendererCell();
					cell.index1 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Bottom, 1), frame.bottom, frame.bottomBorderC, frame.bottomBorderV, frame.bottomBorderH, frame.bottomBorderB);
					cell.index2 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Bottom, 2), frame.bottom, frame.bottomBorderC, frame.bottomBorderV, frame.bottomBorderH, frame.bottomBorderB);
					cell.index3 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Bottom, 3), frame.bottom, frame.bottomBorderC, frame.bottomBorderV, frame.bottomBorderH, frame.bottomBorderB);
					cell.index4 = EdgeTypeToInt(info.NeighborQuadrant(Side3D.Bottom, 4), frame.bottom, frame.bottomBorderC, frame.bottomBorderV, frame.bottomBorderH, frame.bottomBorderB);
					cell.position = info.position;
					cell.shape = skins[info.layer].shape;
					cell.side = RenderSide.Bottom;
					cells.Add(cell);
				}
				break;
			}
		}
		
		// Every slope shape gets one slanted cell with the slope tile in all quadrants, whatever
		// its neighbors are.
		if ((sides & Side3Ds.Slope) == Side3Ds.Slope) {
			switch (skins[info.layer].shape) {
			case StructureShape.FSlope :
			case StructureShape.BSlope :
			case StructureShape.LSlope :
			case StructureShape.RSlope :
				StructureRendererCell cell = new StructureRendererCell();
				cell.index1 = frame.slope;
				cell.index2 = frame.slope;
				cell.index3 = frame.slope;
				cell.index4 = frame.slope;
				cell.position = info.position;
				cell.shape = skins[info.layer].shape;
				cell.side = RenderSide.Slope;
				cells.Add(cell);
				break;
			}
		}
	}

	/// <summary>
	/// Second and later grouping passes. Sorts groups by their first block, then merges consecutive
	/// groups that are exact one-step copies along the axis with the same skin, flattening their
	/// members into one array. An empty input list is returned as is.
	/// </summary>
	static private List<InternalGroup> CreateGroup(List<InternalGroup> group, SortMode mode, StructureSkin[] skins) {
		if (group.Count == 0) {
			return group;
		}
		List<InternalGroup> ngroups = new List<InternalGroup>(group.Count);
		switch (mode) {
		case SortMode.SortX :
			// Sort key order is Y, then Z, then X, so groups sharing a Y and Z line sit next to
			// each other in X order.
			group.Sort((InternalGroup a1, InternalGroup a2) => {
				InternalInfo info1 = a1.first;
				InternalInfo info2 = a2.first;
				return info1.y == info2.y ? (info1.z == info2.z ? info1.x - info2.x : info1.z - info2.z) : info1.y - info2.y;
			});
			break;
		case SortMode.SortY :
			// Sort key order is X, then Z, then Y.
			group.Sort((InternalGroup a1, InternalGroup a2) => {
				InternalInfo info1 = a1.first;
				InternalInfo info2 = a2.first;
				return info1.x == info2.x ? (info1.z == info2.z ? info1.y - info2.y : info1.z - info2.z) : info1.x - info2.x;
			});
			break;
		case SortMode.SortZ :
			// Sort key order is Y, then X, then Z.
			group.Sort((InternalGroup a1, InternalGroup a2) => {
				InternalInfo info1 = a1.first;
				InternalInfo info2 = a2.first;
				return info1.y == info2.y ? (info1.x == info2.x ? info1.z - info2.z : info1.x - info2.x) : info1.y - info2.y;
			});
			break;
		}
		
		// nglist collects the groups of the current merge run, and ninfos is reused to flatten
		// each finished run.
		List<InternalGroup> nglist = new List<InternalGroup>(group.Count);
		List<InternalInfo> ninfos = new List<InternalInfo>(group.Count);
		nglist.Add(group[0]);
		for (int i = 1; i < group.Count; i++) {
			InternalGroup nginfoprev = group[i - 1];
			InternalGroup nginfo = group[i];
			IntVector3 offset = IntVector3.zero;
			switch (mode) {
			case StructurePreRenderer.SortMode.SortX : offset = new IntVector3( 1,  0,  0); break;
			case StructurePreRenderer.SortMode.SortY : offset = new IntVector3( 0,  1,  0); break;
			case StructurePreRenderer.SortMode.SortZ : offset = new IntVector3( 0,  0,  1); break;
			}
			// Both ends must shift by exactly one step, so runs that differ in length or start
			// never merge, and the skin is compared on the first block only. Example with SortY: Z
			// runs (0,0,0)-(0,0,3) and (0,1,0)-(0,1,3) with one skin merge, while (0,2,0)-(0,2,2)
			// starts a new group.
			if (nginfo.first.position - nginfoprev.first.position == offset && nginfo.last.position - nginfoprev.last.position == offset && skins[nginfo.first.layer] == skins[nginfoprev.first.layer]) {
				nglist.Add(nginfo);
			} else {
				ninfos.Clear();
				for (int j = 0; j < nglist.Count; j++) {
					ninfos.AddRange(nglist[j].infos);
				}
				InternalGroup ninfo = new InternalGroup();
				ninfo.infos = ninfos.ToArray();
				// first and last come from the flattened order, so they are the first block of the
				// first merged group and the last block of the last one.
				ninfo.first = ninfos[0];
				ninfo.last = ninfos[ninfos.Count - 1];
				ngroups.Add(ninfo);
				nglist.Clear();
				nglist.Add(nginfo);
			}
		}
		// Flushes the final run, which the loop never closes; the list is non-empty here, so
		// ninfos has at least one block.
		ninfos.Clear();
		for (int j = 0; j < nglist.Count; j++) {
			ninfos.AddRange(nglist[j].infos);
		}
		InternalGroup lastGroup = new InternalGroup();
		lastGroup.infos = ninfos.ToArray();
		lastGroup.first = ninfos[0];
		lastGroup.last = ninfos[ninfos.Count - 1];
		ngroups.Add(lastGroup);
		return ngroups;
	}

	/// <summary>
	/// First grouping pass over single blocks. It sorts a copy so the axis coordinate varies
	/// fastest, then starts a new run wherever the next block is not exactly one step along the
	/// axis or has a different skin. Blocks at the same position differ by zero, so they split
	/// runs.
	/// </summary>
	static private List<InternalGroup> CreateGroup(InternalInfo[] ainfos, SortMode mode, StructureSkin[] skins) {
		if (ainfos.Length == 0) {
			return new List<InternalGroup>();
		}
		List<InternalGroup> ngroups = new List<InternalGroup>(ainfos.Length);
		// Sorting a copy leaves the caller's array order as it was.
		List<InternalInfo> infos = new List<InternalInfo>(ainfos);
		switch (mode) {
		case SortMode.SortX :
			infos.Sort((InternalInfo a, InternalInfo b) => {
				return a.y == b.y ? (a.z == b.z ? a.x - b.x : a.z - b.z) : a.y - b.y;
			});
			break;
		case SortMode.SortY :
			infos.Sort((InternalInfo a, InternalInfo b) => {
				return a.x == b.x ? (a.z == b.z ? a.y - b.y : a.z - b.z) : a.x - b.x;
			});
			break;
		case SortMode.SortZ :
			infos.Sort((InternalInfo a, InternalInfo b) => {
				return a.y == b.y ? (a.x == b.x ? a.z - b.z : a.x - b.x) : a.y - b.y;
			});
			break;
		}
		
		List<InternalInfo> ginfo = new List<InternalInfo>(infos.Count);
		// ginfo holds the current run and always has at least one block, since the input is
		// non-empty.
		ginfo.Add(infos[0]);
		for (int i = 1; i < infos.Count; i++) {
			InternalInfo infoprev = infos[i - 1];
			InternalInfo info = infos[i];
			IntVector3 offset = IntVector3.zero;
			switch (mode) {
			case StructurePreRenderer.SortMode.SortX : offset = new IntVector3( 1,  0,  0); break;
			case StructurePreRenderer.SortMode.SortY : offset = new IntVector3( 0,  1,  0); break;
			case StructurePreRenderer.SortMode.SortZ : offset = new IntVector3( 0,  0,  1); break;
			}
			// Example with SortZ: blocks at z = 0, 1, 2 and 4 on the same X and Y with one skin
			// give the runs 0..2 and 4.
			if (info.position - infoprev.position == offset && skins[info.layer] == skins[infoprev.layer]) {
				ginfo.Add(info);
			} else {
				InternalGroup ninfo = new InternalGroup();
				ninfo.first = ginfo[0];
				ninfo.last = ginfo[ginfo.Count - 1];
				ninfo.infos = ginfo.ToArray();
				ngroups.Add(ninfo);
				ginfo.Clear();
				ginfo.Add(info);
			}
		}
		InternalGroup lastGroup = new InternalGroup();
		lastGroup.first = ginfo[0];
		lastGroup.last = ginfo[ginfo.Count - 1];
		lastGroup.infos = ginfo.ToArray();
		ngroups.Add(lastGroup);
		return ngroups;
	}
	
	/// <summary>
	/// Copies each structure's coordinates and layer into a fresh record whose masks all start at
	/// zero; the layer setter clamps the layer to 0..15.
	/// </summary>
	private static InternalInfo[] CreateInfos(Structure[] structures) {
		InternalInfo[] infos = new InternalInfo[structures.Length];
		for (int i = 0; i < infos.Length; i++) {
			InternalInfo info = new InternalInfo();
			info.x = structures[i].x;
			info.y = structures[i].y;
			info.z = structures[i].z;
			info.layer = structures[i].layer;
			infos[i] = info;
		}
		return infos;
	}
	
	/// <summary>
	/// Returns false when sub, at mask position neighbor relative to obj, hides obj's face there,
	/// and true when it does not. Pairs that reach the end, such as slope against slope, slope
	/// against TransparentBox, or TransparentBox against a slope, return true.
	/// </summary>
	private static bool IsNeighbor(StructureSkin[] skins, InternalInfo obj, InternalInfo sub, int neighbor) {
		StructureShape objShape = skins[obj.layer].shape;
		StructureShape subShape = skins[sub.layer].shape;
		bool objShapeIsBox = objShape == StructureShape.Box;
		bool subShapeIsBox = subShape == StructureShape.Box;
		bool objShapeIsSlope = objShape == StructureShape.FSlope || objShape == StructureShape.BSlope || objShape == StructureShape.LSlope || objShape == StructureShape.RSlope;
		bool subShapeIsSlope = subShape == StructureShape.FSlope || subShape == StructureShape.BSlope || subShape == StructureShape.LSlope || subShape == StructureShape.RSlope;
		bool objShapeIsTransparentBox = objShape == StructureShape.TransparentBox;
		bool subShapeIsTransparentBox = subShape == StructureShape.TransparentBox;
		
		if (objShapeIsBox && subShapeIsBox) {
			return false;
		}
		// neighbor % 9 is (dx+1) + 3(dy+1), so values below 6 mean dy <= 0: a slope beside or
		// below a box does not hide it, but a slope above does. Example: a slope at (0, +1, 0)
		// gives 16, and 16 % 9 = 7, so the result is false.
		if (objShapeIsBox && subShapeIsSlope) {
			return (neighbor % 9) < 6;
		}
		if (objShapeIsBox && subShapeIsTransparentBox) {
			return true;
		}
		if (objShapeIsTransparentBox && subShapeIsBox) {
			return false;
		}
		if (objShapeIsTransparentBox && subShapeIsTransparentBox) {
			return false;
		}

		// A slope next to a box returns false at only one position per shape: FSlope at 4 (-Z),
		// BSlope at 22 (+Z), RSlope at 14 (+X) and LSlope at 12 (-X).
		if (objShape == StructureShape.FSlope && subShapeIsBox && neighbor == 4) {
			return false;
		}
		if (objShape == StructureShape.BSlope && subShapeIsBox && neighbor == 22) {
			return false;
		}
		if (objShape == StructureShape.RSlope && subShapeIsBox && neighbor == 14) {
			return false;
		}
		if (objShape == StructureShape.LSlope && subShapeIsBox && neighbor == 12) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Compares every pair of blocks once (j &lt; i), so the cost is quadratic in the block count.
	/// sqrMagnitude &lt;= 3 limits each offset component to -1..1, so only the 26 surrounding
	/// positions count.
	/// </summary>
	private static void CheckNeighbors(StructureSkin[] skins, InternalInfo[] infos) {
		for (int i = infos.Length - 1; i >= 0; i--) {
			for (int j = 0; j < i; j++) {
				IntVector3 subtract = infos[i].position - infos[j].position;
				if (subtract.sqrMagnitude <= 3) {
					// The offset from j to i is packed as dx + 3dy + 9dz in -13..13; i sees j at
					// -neighbor + 13, and j sees i at neighbor + 13. Example: i one step above j
					// gives 3, so i gets bit 10 (below) and j gets bit 16 (above).
					int neighbor = subtract.x + 3 * subtract.y + 9 * subtract.z;
					// Two blocks at the same position: i's exists is overwritten with a fixed
					// constant, and its remaining pairs with lower indices are skipped.
					if (neighbor == 0) {
						infos[i].exists = 268435455;
						break;
					}
					int objindex = infos[i].layer;
					int subindex = infos[j].layer;
					if (!IsNeighbor(skins, infos[i], infos[j], -neighbor + 13)) {
						// The & 31 keeps the shift count in range; indices here are already 0..26.
						infos[i].exists |= 1 << (-neighbor + 13 & 31);
						// A neighbor whose layer is in obj's skin layerMask still sets exists but
						// not neighbors, so it hides the face without counting for
						// NeighborQuadrant.
						if ((skins[objindex].layerMask & (1 << subindex)) == 0) {
							infos[i].neighbors |= 1 << (-neighbor + 13 & 31);
						}
					}
					// Mirror test from j's side with the opposite index; IsNeighbor is not
					// symmetric, so both directions are evaluated.
					if (!IsNeighbor(skins, infos[j], infos[i], neighbor + 13)) {
						infos[j].exists |= 1 << (neighbor + 13 & 31);
						if ((skins[subindex].layerMask & (1 << objindex)) == 0) {
							infos[j].neighbors |= 1 << (neighbor + 13 & 31);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Repeats the pairwise test within one group and writes into groupNeighbors, without the
	/// layerMask step. It must run before that group's cells are built, because HasEdge reads it.
	/// </summary>
	private static void CheckGroupNeighbors(StructureSkin[] skins, InternalGroup group) {
		for (int i = group.infos.Length - 1; i >= 0; i--) {
			for (int j = 0; j < i; j++) {
				IntVector3 subtract = group.infos[i].position - group.infos[j].position;
				if (subtract.sqrMagnitude <= 3) {
					int neighbor = subtract.x + 3 * subtract.y + 9 * subtract.z;
					// Duplicate positions inside a group overwrite groupNeighbors with the same
					// constant used in CheckNeighbors and end i's scan.
					if (neighbor == 0) {
						group.infos[i].groupNeighbors = 268435455;
						break;
					}
					if (!IsNeighbor(skins, group.infos[i], group.infos[j], -neighbor + 13)) {
						group.infos[i].groupNeighbors |= 1 << (-neighbor + 13 & 31);
					}
					if (!IsNeighbor(skins, group.infos[j], group.infos[i], neighbor + 13)) {
						group.infos[j].groupNeighbors |= 1 << (neighbor + 13 & 31);
					}
				}
			}
		}
	}
	
}
