// Stand-in for the Unity engine (UnityEngine.Collider): plain physics for the game's scripts; not Unity's code.
namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_Enabled = true;
		bool m_IsTrigger;
		PhysicMaterial m_Material;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public PhysicMaterial sharedMaterial { get { return m_Material; } set { m_Material = value; } }
		/// <summary>
		/// Same field as sharedMaterial here; Unity's material gives the collider its own copy.
		/// </summary>
		public PhysicMaterial material { get { return m_Material; } set { m_Material = value; } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		// The collider's box in its own space; a plain Collider has none.
		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }

		public Bounds bounds { get { return transform.TransformBounds(LocalBounds()); } }
	}
}
