/*
 * Holds shared world state: the player's position, bounds and object, the terrain blocks as
 * integer boxes with inclusive min and max, and a set of locked cells. InLimit tests against a
 * cube around playerPosition, Raycast and Lockable scan the boxes, and Reset swaps the blocks and
 * clears every lock.
 */
using UnityEngine;

//	世界（プレイヤーの居場所と、そのまわりの動かす範囲）
public static class WorldSingleton
{
	//	地形のブロック（水を除く）
	private static IntBounds[] blocks = new IntBounds[0];

	//	動かす範囲（プレイヤーからの縦横高さの距離）
	private const float LIMIT = 16;

	public static Vector3 playerPosition = Vector3.zero;
	public static Bounds playerBounds = new Bounds(Vector3.zero, Vector3.zero);
	public static GameObject playerObject = null;

	//	地形の見せ方
	public static StructureRenderMode structureRenderMode = StructureRenderMode.Road;

	//	プレイヤーの中心
	public static Vector3 center
	{
		get { return playerBounds.center; }
	}

	public static bool InLimit(Bounds bounds)
	{
		// LIMIT 16 makes a cube 32 wide, so a point 16 units off on one axis still intersects
		// while 16.5 off does not.
		return new Bounds(playerPosition, Vector3.one * LIMIT * 2).Intersects(bounds);
	}

	public static bool InLimit(Vector3 position)
	{
		return InLimit(new Bounds(position, Vector3.zero));
	}

	public static void Reset(IntBounds[] blocks)
	{
		WorldSingleton.blocks = blocks;
		locked.Clear();
	}

	//	from から side の向きに最初のブロックまでのセル数（なければ NaN）
	public static float Raycast(IntVector3 from, Side3D side)
	{
		// Left and Right use x, Top and Bottom use y, any other side z; only Right, Top and Back
		// count upward.
		int axis = side == Side3D.Left || side == Side3D.Right ? 0 : side == Side3D.Top || side == Side3D.Bottom ? 1 : 2;
		bool forward = side == Side3D.Right || side == Side3D.Top || side == Side3D.Back;
		int[] p = { from.x, from.y, from.z };
		float distance = float.NaN;
		foreach (IntBounds block in blocks)
		{
			int[] min = { block.min.x, block.min.y, block.min.z };
			int[] max = { block.max.x, block.max.y, block.max.z };
			bool across = true;
			for (int i = 0; i < 3; i++)
			{
				if (i != axis && (p[i] < min[i] || p[i] > max[i]))
				{
					across = false;
				}
			}
			if (!across || (forward ? max[axis] <= p[axis] : min[axis] >= p[axis]))
			{
				continue;
			}
			// Going Right from x 0, a block over x 3 to 5 gives 3; one already covering x 0 gives
			// 1, the clamp's minimum.
			int d = Mathf.Max(forward ? min[axis] - p[axis] : p[axis] - max[axis], 1);
			if (float.IsNaN(distance) || d < distance)
			{
				distance = d;
			}
		}
		return distance;
	}

	//	ブロックが押さえているセル（Reset で新しい地形になると空にする）
	private static System.Collections.Generic.HashSet<IntVector3> locked = new System.Collections.Generic.HashSet<IntVector3>();

	//	地形にも他のブロックにもふさがれていないか
	public static bool Lockable(IntVector3 cell)
	{
		foreach (IntBounds block in blocks)
		{
			if (cell.x >= block.min.x && cell.x <= block.max.x && cell.y >= block.min.y && cell.y <= block.max.y && cell.z >= block.min.z && cell.z <= block.max.z)
			{
				return false;
			}
		}
		return !locked.Contains(cell);
	}

	//	セルを押さえる（ふさがっていれば false）
	public static bool Lock(IntVector3 cell)
	{
		if (!Lockable(cell))
		{
			return false;
		}
		// A second Lock on the same cell returns false until Unlock removes it.
		locked.Add(cell);
		return true;
	}

	public static void Unlock(IntVector3 cell)
	{
		locked.Remove(cell);
	}
}
