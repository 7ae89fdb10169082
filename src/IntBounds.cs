/*
 * Because both ends are inclusive, min 0 and max 2 give size 2 for three cells.
 */
using UnityEngine;

//	整数の範囲（min と max のセルを含む）
[System.Serializable]
public struct IntBounds
{
	public IntVector3 min;
	public IntVector3 max;

	public IntBounds(IntVector3 min, IntVector3 max)
	{
		this.min = min;
		this.max = max;
	}

	public Vector3 center
	{
		// Halving as floats keeps odd sums exact: min 0 and max 1 give center 0.5.
		get { return (min + max) / 2.0f; }
	}

	public IntVector3 size
	{
		get { return max - min; }
	}
}
