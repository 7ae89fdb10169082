// Stand-in for the Unity engine (UnityEngine.Mesh): keeps the data so results can be read back; draws nothing; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps vertex, normal, uv, colour and per-submesh triangle arrays in memory, copies arrays on
	/// every get and set, and combines meshes on the CPU by appending vertices and offsetting their
	/// indices.
	/// </summary>
	public sealed class Mesh : Object
	{
		Vector3[] mVertices = new Vector3[0];
		Vector3[] mNormals = new Vector3[0];
		Vector2[] mUv = new Vector2[0];
		Color[] mColors = new Color[0];
		int[][] mSubMeshes = { new int[0] };
		Bounds mBounds;
		internal MeshFilter owner;

		public Mesh() { }

		public Vector3[] vertices { get { return (Vector3[])mVertices.Clone(); } set { mVertices = Copy(value); RecalculateBounds(); } }
		public Vector3[] normals { get { return (Vector3[])mNormals.Clone(); } set { mNormals = Copy(value); } }
		public Vector2[] uv { get { return (Vector2[])mUv.Clone(); } set { mUv = Copy(value); } }
		public Color[] colors { get { return (Color[])mColors.Clone(); } set { mColors = Copy(value); } }
		public int vertexCount { get { return mVertices.Length; } }
		public Bounds bounds { get { return mBounds; } set { mBounds = value; } }

		public int[] triangles
		{
			get
			{
				var all = new List<int>();
				foreach (int[] s in mSubMeshes) all.AddRange(s);
				return all.ToArray();
			}
			// Unity refuses a triangle array whose indices point past the vertex count and logs an
			// error, but this stub stores any indices as given and only recalculates the bounds.
			set { mSubMeshes = new int[][] { Copy(value) }; RecalculateBounds(); }
		}


		public void Clear()
		{
			mVertices = new Vector3[0];
			mNormals = new Vector3[0];
			mUv = new Vector2[0];
			mColors = new Color[0];
			mSubMeshes = new int[][] { new int[0] };
			mBounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (mVertices.Length == 0) { mBounds = new Bounds(); return; }
			Vector3 min = mVertices[0], max = mVertices[0];
			foreach (Vector3 v in mVertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			mBounds = new Bounds();
			mBounds.SetMinMax(min, max);
		}

		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			var parts = new List<CombineInstance>();
			foreach (CombineInstance ci in combine) if (ci.mesh != null) parts.Add(ci);
			bool hasNormals = false, hasUv = false, hasColors = parts.Count > 0;
			foreach (CombineInstance ci in parts)
			{
				int n = ci.mesh.vertexCount;
				hasNormals |= n > 0 && ci.mesh.mNormals.Length == n;
				hasUv |= n > 0 && ci.mesh.mUv.Length == n;
				hasColors &= ci.mesh.mColors.Length == n;
			}
			var verts = new List<Vector3>();
			var norms = new List<Vector3>();
			var uvs = new List<Vector2>();
			var cols = new List<Color>();
			var subs = new List<int[]>();
			var merged = new List<int>();
			foreach (CombineInstance ci in parts)
			{
				Mesh m = ci.mesh;
				int offset = verts.Count, n = m.vertexCount;
				for (int i = 0; i < n; i++)
				{
					verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(m.mVertices[i]) : m.mVertices[i]);
					if (hasNormals)
					{
						Vector3 nv = m.mNormals.Length == n ? m.mNormals[i] : Vector3.zero;
						if (useMatrices) { nv = ci.transform.MultiplyVector(nv); if (nv.sqrMagnitude > 0f) nv = nv.normalized; }
						norms.Add(nv);
					}
					if (hasUv) uvs.Add(m.mUv.Length == n ? m.mUv[i] : Vector2.zero);
					if (hasColors) cols.Add(m.mColors[i]);
				}
				int[] tris = ci.subMeshIndex >= 0 && ci.subMeshIndex < m.mSubMeshes.Length ? m.mSubMeshes[ci.subMeshIndex] : new int[0];
				var shifted = new int[tris.Length];
				for (int i = 0; i < tris.Length; i++) shifted[i] = tris[i] + offset;
				if (mergeSubMeshes) merged.AddRange(shifted); else subs.Add(shifted);
			}
			if (mergeSubMeshes || subs.Count == 0) subs = new List<int[]> { merged.ToArray() };
			mVertices = verts.ToArray();
			mNormals = norms.ToArray();
			mUv = uvs.ToArray();
			mColors = cols.ToArray();
			mSubMeshes = subs.ToArray();
			RecalculateBounds();
		}

		internal Mesh Duplicate()
		{
			var copy = new Mesh();
			copy.name = name;
			copy.mVertices = mVertices; copy.mNormals = mNormals; copy.mUv = mUv; copy.mColors = mColors;
			copy.mSubMeshes = mSubMeshes; copy.mBounds = mBounds;
			copy.OnCloned();
			return copy;
		}

		void OnCloned()
		{
			mVertices = Copy(mVertices); mNormals = Copy(mNormals); mUv = Copy(mUv); mColors = Copy(mColors);
			var subs = new int[mSubMeshes.Length][];
			for (int i = 0; i < subs.Length; i++) subs[i] = Copy(mSubMeshes[i]);
			mSubMeshes = subs;
			owner = null;
		}

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
	}
}
