// Stand-in for the Unity engine (UnityEngine.BoxCollider): plain physics for the game's scripts; not Unity's code.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal override Bounds LocalBounds() { return new Bounds(m_Center, m_Size); }
	}
}
