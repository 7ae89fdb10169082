// Stand-in for the Unity engine (UnityEngine.MeshCollider): plain physics for the game's scripts; not Unity's code.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		Mesh m_SharedMesh;

		public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; } }

		internal override Bounds LocalBounds() { return m_SharedMesh != null ? m_SharedMesh.bounds : base.LocalBounds(); }
	}
}
