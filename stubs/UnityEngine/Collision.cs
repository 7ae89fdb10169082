// Stand-in for the Unity engine (UnityEngine.Collision): plain physics for the game's scripts; not Unity's code.
namespace UnityEngine
{
	public class Collision
	{
		Collider m_Collider;
		Rigidbody m_Rigidbody;
		Vector3 m_RelativeVelocity;

		internal Collision(Collider other, Rigidbody otherBody, Vector3 relativeVelocity)
		{
			m_Collider = other;
			m_Rigidbody = otherBody;
			m_RelativeVelocity = relativeVelocity;
		}

		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Rigidbody; } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public Transform transform { get { return m_Rigidbody != null ? m_Rigidbody.transform : m_Collider.transform; } }
		public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject; } }
	}
}
