// Stand-in for the Unity engine (UnityEngine.Graphics): drawing calls that draw nothing; not Unity's code.
namespace UnityEngine
{
	public static class Graphics
	{
		/// <summary>
		/// Draws nothing here; Unity's DrawMesh queues the mesh for rendering.
		/// </summary>
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
	}
}
