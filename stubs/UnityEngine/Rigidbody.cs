// Stand-in for the Unity engine (UnityEngine.Rigidbody): plain physics for the game's scripts; not Unity's code.
namespace UnityEngine
{
	/// <summary>
	/// Turns queued forces, gravity and drag into velocity and position once per fixed step.
	/// </summary>
	public class Rigidbody : Component
	{
		float m_Mass = 1f;
		float m_Drag;
		bool m_UseGravity = true;
		bool m_IsKinematic;
		RigidbodyConstraints m_Constraints;
		Vector3 m_Velocity;
		Vector3 m_Acceleration;
		Vector3 m_VelocityChange;
		bool m_HasMoveTarget;
		Vector3 m_MoveTarget;

		public float mass { get { return m_Mass; } set { m_Mass = value; } }
		public float drag { get { return m_Drag; } set { m_Drag = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void MovePosition(Vector3 position)
		{
			m_MoveTarget = position;
			m_HasMoveTarget = true;
		}

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: m_Acceleration += force / m_Mass; break;
				case ForceMode.Acceleration: m_Acceleration += force; break;
				case ForceMode.Impulse: m_VelocityChange += force / m_Mass; break;
				case ForceMode.VelocityChange: m_VelocityChange += force; break;
			}
		}

		/// <summary>
		/// This stub keeps no rotation, so the FreezeRotation flags have no effect here, while
		/// Unity uses them to lock spin.
		/// </summary>
		internal bool IsFrozen(int axis) { return ((int)m_Constraints & (2 << axis)) != 0; }

		// One fixed step: forces, gravity, drag, constraints, then the move.
		internal void Step(float dt)
		{
			if (!m_IsKinematic)
			{
				m_Velocity += m_Acceleration * dt + m_VelocityChange;
				if (m_UseGravity) m_Velocity += Physics.gravity * dt;
				m_Velocity *= Mathf.Max(0f, 1f - m_Drag * dt);
				for (int axis = 0; axis < 3; axis++)
					if (IsFrozen(axis)) m_Velocity[axis] = 0f;
			}
			m_Acceleration = Vector3.zero;
			m_VelocityChange = Vector3.zero;
			if (m_HasMoveTarget)
			{
				m_HasMoveTarget = false;
				transform.position = m_MoveTarget;
			}
			else if (!m_IsKinematic)
				transform.position += m_Velocity * dt;
		}
	}
}
