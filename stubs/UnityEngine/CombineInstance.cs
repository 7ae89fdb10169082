// Stand-in for the Unity engine (UnityEngine.CombineInstance): one mesh to merge in Mesh.CombineMeshes; not Unity's code.
namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}
}
