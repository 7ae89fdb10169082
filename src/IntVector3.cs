/*
 * Value type for integer cells, with arithmetic, component-wise equality that Equals and
 * GetHashCode follow, and conversion to Vector3 for Unity APIs.
 */
using UnityEngine;

//	整数の座標（ブロックのセル）
[System.Serializable]
public struct IntVector3
{
	public int x;
	public int y;
	public int z;

	public IntVector3(int x, int y, int z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static IntVector3 zero { get { return new IntVector3(0, 0, 0); } }
	public static IntVector3 one { get { return new IntVector3(1, 1, 1); } }
	public static IntVector3 up { get { return new IntVector3(0, 1, 0); } }

	public int sqrMagnitude
	{
		get { return x * x + y * y + z * z; }
	}

	//	一番近いセル
	public static IntVector3 Round(Vector3 v)
	{
		// Mathf.RoundToInt rounds halves to the even integer, so 0.5 becomes 0 and 1.5 becomes 2.
		return new IntVector3(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z));
	}

	public static IntVector3 operator +(IntVector3 a, IntVector3 b)
	{
		return new IntVector3(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public static IntVector3 operator -(IntVector3 a, IntVector3 b)
	{
		return new IntVector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	//	中点などは半端になるので Vector3 で返す
	public static Vector3 operator /(IntVector3 a, float d)
	{
		// Example: (1, 2, 3) / 2 gives (0.5, 1, 1.5); dividing by 0 follows float division.
		return new Vector3(a.x / d, a.y / d, a.z / d);
	}

	public static bool operator ==(IntVector3 a, IntVector3 b)
	{
		return a.x == b.x && a.y == b.y && a.z == b.z;
	}

	public static bool operator !=(IntVector3 a, IntVector3 b)
	{
		return !(a == b);
	}

	/// <summary>
	/// Because the conversion is implicit, an IntVector3 can be passed wherever a Vector3 is
	/// expected.
	/// </summary>
	public static implicit operator Vector3(IntVector3 v)
	{
		return new Vector3(v.x, v.y, v.z);
	}

	public override bool Equals(object other)
	{
		// A boxed IntVector3 compares by components; any other type returns false.
		return other is IntVector3 && this == (IntVector3)other;
	}

	public override int GetHashCode()
	{
		// Shifting spreads y and z into higher bits. Large values overlap in the hash, which
		// affects only hash spread, not equality.
		return x ^ (y << 10) ^ (z << 20);
	}

	public static IntVector3 left { get { return new IntVector3(-1, 0, 0); } }
	public static IntVector3 right { get { return new IntVector3(1, 0, 0); } }
	public static IntVector3 front { get { return new IntVector3(0, 0, 1); } }
	public static IntVector3 back { get { return new IntVector3(0, 0, -1); } }

	public static IntVector3 operator *(IntVector3 a, int d)
	{
		// Overflow wraps silently in C#'s default unchecked context.
		return new IntVector3(a.x * d, a.y * d, a.z * d);
	}
}
