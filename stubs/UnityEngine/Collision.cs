// Stand-in for the Unity engine (UnityEngine.Collision): plain physics for the game's scripts; not Unity's code.
namespace UnityEngine
{
	public class Collision
	{
		Collider m_Collider;
		Rigidbody m_Rigidbody;

		internal Collision(Collider other, Rigidbody otherBody)
		{
			m_Collider = other;
			m_Rigidbody = otherBody;
		}

		public Collider collider { get { return m_Collider; } }
		public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject; } }
	}
}
