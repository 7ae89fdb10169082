/*
 * Merges unit-grid structures into as few axis-aligned blocks as it can find and returns one
 * physics record per block. Structures are split into transparent and non-transparent sets. Each
 * set goes through three CreateGroup passes, one axis per pass: the first joins adjacent cells
 * into lines, the second stacks equal lines into rectangles, and the third stacks equal rectangles
 * into boxes. Several axis orders are tried, and the one giving the fewest groups is kept.
 * Groupable decides which shapes may share a block, so slopes always stay single cells.
 */
using System.Collections.Generic;
using UnityEngine;

public class StructurePrePhysics : MonoBehaviour {
	/// <summary>
	/// A merged run of structures. first is the lowest corner and last is the highest, so the pair
	/// spans a line, a rectangle or a box, depending on how many passes built it.
	/// </summary>
	public class InternalGroup {
		public Structure first;
		public Structure last;
	}

	/// <summary>
	/// Names the axis a pass merges along. The matching sort compares that axis last, so cells
	/// adjacent along it end up next to each other in the list.
	/// </summary>
	private enum SortMode {
		SortX,
		SortY,
		SortZ
	}
	public static StructurePhysicsInfo[] CreatePhysicsInfo(Structure[] structures, StructureSkin[] skins) {
		//First categorize and create two groups based on their shape.
		//Box and TransparentBox can be grouped.
		List<Structure> boxInfos = new List<Structure>(structures.Length);
		List<Structure> transparentInfos = new List<Structure>(structures.Length);
		
		for(int i = 0; i < structures.Length; i++) {
			// Skins are indexed by layer, so every layer must be a valid index into skins. Only
			// TransparentBox goes to its own set; boxes, slopes and any other shape go to
			// boxInfos.
			if(skins[structures[i].layer].shape == StructureShape.TransparentBox) {
				transparentInfos.Add(structures[i]);
			} else {
				boxInfos.Add(structures[i]);
			}
		}
		
		// Read each chain from the innermost call outward: this one builds lines along Z, stacks
		// them along Y, then along X. The six chains cover all six axis orders, because the greedy
		// merge can give a different block count for each order.
		List<InternalGroup> boxXinfo = CreateGroup(CreateGroup(CreateGroup(boxInfos, SortMode.SortZ, skins), SortMode.SortY, skins), SortMode.SortX, skins);
		List<InternalGroup> boxYinfo = CreateGroup(CreateGroup(CreateGroup(boxInfos, SortMode.SortY, skins), SortMode.SortZ, skins), SortMode.SortX, skins);
		List<InternalGroup> boxZinfo = CreateGroup(CreateGroup(CreateGroup(boxInfos, SortMode.SortZ, skins), SortMode.SortX, skins), SortMode.SortY, skins);
		List<InternalGroup> boxXZYinfo = CreateGroup(CreateGroup(CreateGroup(boxInfos, SortMode.SortX, skins), SortMode.SortZ, skins), SortMode.SortY, skins);
		List<InternalGroup> boxYXZinfo = CreateGroup(CreateGroup(CreateGroup(boxInfos, SortMode.SortY, skins), SortMode.SortX, skins), SortMode.SortZ, skins);
		List<InternalGroup> boxZYXinfo = CreateGroup(CreateGroup(CreateGroup(boxInfos, SortMode.SortX, skins), SortMode.SortY, skins), SortMode.SortZ, skins);
		// The order with the fewest blocks is kept. On a tie, the earliest list in the chain below
		// wins.
		int boxMinGroup = Mathf.Min(boxXinfo.Count, boxYinfo.Count, boxZinfo.Count, boxXZYinfo.Count, boxYXZinfo.Count, boxZYXinfo.Count);
		List<InternalGroup> boxMinList = null;
		if(boxMinGroup == boxXinfo.Count) {
			boxMinList = boxXinfo;
		} else if(boxMinGroup == boxYinfo.Count) {
			boxMinList = boxYinfo;
		} else if(boxMinGroup == boxZinfo.Count) {
			boxMinList = boxZinfo;
		} else if(boxMinGroup == boxXZYinfo.Count) {
			boxMinList = boxXZYinfo;
		} else if(boxMinGroup == boxYXZinfo.Count) {
			boxMinList = boxYXZinfo;
		} else if(boxMinGroup == boxZYXinfo.Count) {
			boxMinList = boxZYXinfo;
		}
		
		// Transparent structures try only the two orders that build lines along Y first. When the
		// counts tie, YXZ is kept.
		List<InternalGroup> transparentYZXinfo = CreateGroup(CreateGroup(CreateGroup(transparentInfos, SortMode.SortY, skins), SortMode.SortZ, skins), SortMode.SortX, skins);
		List<InternalGroup> transparentYXZinfo = CreateGroup(CreateGroup(CreateGroup(transparentInfos, SortMode.SortY, skins), SortMode.SortX, skins), SortMode.SortZ, skins);
		List<InternalGroup> transparentMinList = transparentYXZinfo;
		if(transparentYZXinfo.Count < transparentYXZinfo.Count) {
			transparentMinList = transparentYZXinfo;
		}
		
		List<StructurePhysicsInfo> infos = new List<StructurePhysicsInfo>(boxMinList.Count + transparentMinList.Count);
		foreach(InternalGroup group in boxMinList) {
			StructurePhysicsInfo physics = new StructurePhysicsInfo();
			// first and last are opposite corners, so the bounds cover the whole block. The shape
			// is read from the first cell, and Groupable only merges cells of one shape, so it
			// holds for every cell in the block.
			physics.area = new IntBounds(group.first.position, group.last.position);
			physics.shape = skins[group.first.layer].shape;
			infos.Add(physics);
		}
		
		foreach(InternalGroup group in transparentMinList) {
			StructurePhysicsInfo physics = new StructurePhysicsInfo();
			physics.area = new IntBounds(group.first.position, group.last.position);
			physics.shape = skins[group.first.layer].shape;
			infos.Add(physics);
		}
		return infos.ToArray();
	}
	 
	/// <summary>
	/// A shape merges only with an identical Box or TransparentBox. Any other shape, including one
	/// not listed here, returns false.
	/// </summary>
	private static bool Groupable(StructureShape s1, StructureShape s2) {
		switch(s1) {
			case StructureShape.Box:
				return s2 == StructureShape.Box;
			case StructureShape.FSlope:
			case StructureShape.BSlope:
			case StructureShape.LSlope:
			case StructureShape.RSlope:
				return false;//Slopes are not grouped at this moment.
			case StructureShape.TransparentBox:
				return s2 == StructureShape.TransparentBox;
		}
		return false;
	}

	/// <summary>
	/// Later pass that joins neighbouring groups along the mode's axis into bigger blocks. It sorts
	/// the given list in place by each group's first cell, then walks it once.
	/// </summary>
	private static List<InternalGroup> CreateGroup(List<InternalGroup> group, SortMode mode, StructureSkin[] skins) {
		if(group.Count == 0) {
			return group;
		}
		#region Sort
		switch(mode) {
			case SortMode.SortX:
			group.Sort((a1, a2) => {
				Structure aa1 = a1.first;
				Structure aa2 = a2.first;
				if(aa1.y == aa2.y) {
					if(aa1.z == aa2.z) {
						return aa1.x - aa2.x;
					}
					return aa1.z - aa2.z;
				}
				return aa1.y - aa2.y;
			});
			break;
			case SortMode.SortY:
			group.Sort((a1, a2) => {
				Structure aa1 = a1.first;
				Structure aa2 = a2.first;
				if(aa1.x == aa2.x) {
					if(aa1.z == aa2.z) {
						return aa1.y - aa2.y;
					}
					return aa1.z - aa2.z;
				}
				return aa1.x - aa2.x;
			});
			break;
			case SortMode.SortZ:
			group.Sort((a1, a2) => {
				Structure aa1 = a1.first;
				Structure aa2 = a2.first;
				if(aa1.y == aa2.y) {
					if(aa1.x == aa2.x) {
						return aa1.z - aa2.z;
					}
					return aa1.x - aa2.x;
				}
				return aa1.y - aa2.y;
			});
			break;
		}
		#endregion
		List<InternalGroup> newGroup = new List<InternalGroup>(group.Count);
		InternalGroup first = group[0];
		InternalGroup last = group[0];
		for(int i = 1; i < group.Count; i++) {
			InternalGroup info1 = group[i - 1];
			InternalGroup info2 = group[i];
			IntVector3 offset = IntVector3.zero;
			switch(mode) {
				case SortMode.SortX:
				offset = new IntVector3(1, 0, 0);
				break;
				case SortMode.SortY:
				offset = new IntVector3(0, 1, 0);
				break;
				case SortMode.SortZ:
				offset = new IntVector3(0, 0, 1);
				break;
			}
			// Two groups merge only when both of their corners shift by exactly one unit along the
			// axis, which means their extents on the other axes match. Example in SortY mode: the
			// lines (0,0,0)-(2,0,0) and (0,1,0)-(2,1,0) differ by (0,1,0) at both ends and join
			// into (0,0,0)-(2,1,0). The line (0,1,0)-(1,1,0) would fail the last-corner test.
			if(info2.first.position - info1.first.position == offset &&
			   info2.last.position - info1.last.position == offset &&
			   Groupable(skins[info2.first.layer].shape, skins[info1.first.layer].shape))
			{
				last = info2;
			} else {
				//Offset fail
				InternalGroup infoLine = new InternalGroup();
				infoLine.first = first.first;
				infoLine.last = last.last;
				newGroup.Add(infoLine);
				first = info2;
				last = info2;
			}
		}
		//Last box
		InternalGroup infoEnd = new InternalGroup();
		infoEnd.first = first.first;
		infoEnd.last = last.last;
		newGroup.Add(infoEnd);
		return newGroup;
	}
	 
	/// <summary>
	/// First pass, which turns single structures into lines along the mode's axis. It sorts a copy,
	/// so the caller's list stays unchanged and can be reused for every axis order.
	/// </summary>
	private static List<InternalGroup> CreateGroup(List<Structure> ainfos, SortMode mode, StructureSkin[] skins) {
		if(ainfos.Count == 0) {
			return new List<InternalGroup>();
		}
		List<Structure> infos = new List<Structure>(ainfos);
		#region Sort
		switch(mode) {
			case SortMode.SortX:
			// SortX orders by y, then z, then x, so cells in the same row along x come out
			// consecutive and ascending.
			infos.Sort((a, b) => {
				if(a.y == b.y) {
					if(a.z == b.z) {
						return a.x - b.x;
					}
					return a.z - b.z;
				}
				return a.y - b.y;
			});
			break;
			case SortMode.SortY:
			infos.Sort((a, b) => {
				if(a.x == b.x) {
					if(a.z == b.z) {
						return a.y - b.y;
					}
					return a.z - b.z;
				}
				return a.x - b.x;
			});
			break;
			case SortMode.SortZ:
			infos.Sort((a, b) => {
				if(a.y == b.y) {
					if(a.x == b.x) {
						return a.z - b.z;
					}
					return a.x - b.x;
				}
				return a.y - b.y;
			});
			break;
		}
		#endregion
		List<InternalGroup> newGroup = new List<InternalGroup>(ainfos.Count);
		var first = infos[0];
		var last = infos[0];
		for(int i = 1; i < infos.Count; i++) {
			Structure info1 = infos[i - 1];
			Structure info2 = infos[i];
			IntVector3 offset = IntVector3.zero;
			switch(mode) {
				case SortMode.SortX:
				offset = new IntVector3(1, 0, 0);
				break;
				case SortMode.SortY:
				offset = new IntVector3(0, 1, 0);
				break;
				case SortMode.SortZ:
				offset = new IntVector3(0, 0, 1);
				break;
			}
			// Example in SortX mode: cells at x = 0, 1, 2, 4 with equal y and z give the offsets
			// (1,0,0), (1,0,0), (2,0,0). The result is two lines, 0-2 and 4-4.
			if(info2.position - info1.position == offset							&&
			   Groupable(skins[info2.layer].shape, skins[info1.layer].shape)) {
				last = info2;
			} else {
				InternalGroup infoLine = new InternalGroup();
				infoLine.first = first;
				infoLine.last = last;
				newGroup.Add(infoLine);
				first = info2;
				last = info2;
			}
		}
		//Last
		InternalGroup infoEnd = new InternalGroup();
		infoEnd.first = first;
		infoEnd.last = last;
		newGroup.Add(infoEnd);
		return newGroup;
	}
}
