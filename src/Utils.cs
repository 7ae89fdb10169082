/*
 * Holds stateless helpers for easing, integer ranges, GUI rectangles, random rotations, vectors,
 * regular polyhedron vertices and shuffling. The random ones draw from UnityEngine.Random.
 */
using UnityEngine;

public static class Utils
{
	//	t (0..1) をS字に曲げて from から to へ（gain が大きいほど急）
	public static float SigmoidLerp(float from, float to, float t, float gain)
	{
		// s0 and s1 are the sigmoid at t = 0 and t = 1. Subtracting s0 and dividing by s1 - s0
		// stretches the curve, so t = 0 gives from exactly, t = 1 gives to, and t = 0.5 gives the
		// midpoint.
		float s0 = Sigmoid(-6 * gain);
		float s1 = Sigmoid(6 * gain);
		float s = Sigmoid(6 * gain * (2 * Mathf.Clamp01(t) - 1));
		return Mathf.Lerp(from, to, (s - s0) / (s1 - s0));
	}

	private static float Sigmoid(float x)
	{
		return 1 / (1 + Mathf.Exp(-x));
	}

	//	min 以上 max 以下
	public static bool Within(int value, int min, int max)
	{
		return min <= value && value <= max;
	}

	//	cols × rows に分けた (col, row) 番目の升（左上から数える）
	public static Rect RectByDivision(int cols, int rows, int col, int row)
	{
		// The result is in 0..1 units. For example, cols 4, rows 2, col 1, row 1 gives x 0.25, y
		// 0.5, width 0.25, height 0.5.
		return new Rect((float)col / cols, (float)row / rows, 1f / cols, 1f / rows);
	}

	//	(cx, cy) を中心に一辺 size の正方形
	public static Rect RectByCenterSize(float cx, float cy, float size)
	{
		return new Rect(cx - size / 2, cy - size / 2, size, size);
	}

	//	axis まわりのでたらめな回転
	public static Quaternion RandomRotation2D(Vector3 axis)
	{
		return Quaternion.AngleAxis(Random.Range(0f, 360f), axis);
	}

	//	一様にでたらめな回転
	public static Quaternion RandomRotation3D()
	{
		// u splits the squared length between the first and the second component pairs (1 - u and
		// u), and a and b pick an angle within each pair, so the quaternion always has length 1.
		float u = Random.value, a = 2 * Mathf.PI * Random.value, b = 2 * Mathf.PI * Random.value;
		float r = Mathf.Sqrt(1 - u), s = Mathf.Sqrt(u);
		return new Quaternion(r * Mathf.Sin(a), r * Mathf.Cos(a), s * Mathf.Sin(b), s * Mathf.Cos(b));
	}

	//	長さ 1 に（0 なら 0 のまま）
	public static Vector3 NormalizeOrZero(Vector3 v)
	{
		// Only an exact zero vector skips the division.
		return v.sqrMagnitude > 0 ? v / v.magnitude : Vector3.zero;
	}

	//	正多面体の頂点（中心から長さ 1）
	public static Vector3[] RegularPolyhedronVertices(RegularPolyhedron polyhedron)
	{
		// phi is the golden ratio. The dodecahedron takes the 8 cube corners plus the 12 distinct
		// sign and cyclic variants of (0, 1/phi, phi), 20 in all. The icosahedron takes 12 from
		// (0, 1, phi).
		float phi = (1 + Mathf.Sqrt(5)) / 2;
		var vertices = new System.Collections.Generic.List<Vector3>();
		switch (polyhedron)
		{
			case RegularPolyhedron.Tetrahedron:
				vertices.AddRange(new Vector3[] { new Vector3(1, 1, 1), new Vector3(1, -1, -1), new Vector3(-1, 1, -1), new Vector3(-1, -1, 1) });
				break;
			case RegularPolyhedron.Hexahedron: AddSigned(vertices, new Vector3(1, 1, 1), false); break;
			case RegularPolyhedron.Octahedron: AddSigned(vertices, new Vector3(1, 0, 0), true); break;
			case RegularPolyhedron.Dodecahedron: AddSigned(vertices, new Vector3(1, 1, 1), false); AddSigned(vertices, new Vector3(0, 1 / phi, phi), true); break;
			case RegularPolyhedron.Icosahedron: AddSigned(vertices, new Vector3(0, 1, phi), true); break;
		}
		// Within each shape every point already has the same length (for example sqrt 3 for all 20
		// dodecahedron points), so normalizing keeps the shape.
		for (int i = 0; i < vertices.Count; i++) vertices[i] = vertices[i].normalized;
		return vertices.ToArray();
	}

	//	v の成分の符号を変えたもの全部（cyclic なら成分を巡らせたものも）を重ならないように加える
	private static void AddSigned(System.Collections.Generic.List<Vector3> vertices, Vector3 v, bool cyclic)
	{
		for (int k = 0; k < (cyclic ? 3 : 1); k++, v = new Vector3(v.y, v.z, v.x))
			for (int s = 0; s < 8; s++)
			{
				var w = new Vector3((s & 1) != 0 ? -v.x : v.x, (s & 2) != 0 ? -v.y : v.y, (s & 4) != 0 ? -v.z : v.z);
				// Flipping the sign of a zero component repeats a point. For example, (1, 0, 0)
				// gives only 2 distinct points out of its 8 patterns.
				if (!vertices.Contains(w)) vertices.Add(w);
			}
	}

	//	その場で並べ替える
	public static void Shuffle<T>(T[] a)
	{
		// Each step swaps a[i] with a random index in 0..i. Random.Range with int arguments
		// excludes its max, hence i + 1.
		for (int i = a.Length - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T t = a[i]; a[i] = a[j]; a[j] = t;
		}
	}
}
