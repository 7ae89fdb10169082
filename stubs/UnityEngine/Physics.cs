// Stand-in for the Unity engine (UnityEngine.Physics): plain physics for the game's scripts; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		// Boxes closer than this still touch, so that a body pushed out onto a surface keeps its contact.
		const float ContactOffset = 0.001f;

		static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
		static HashSet<(int, int, bool)> s_Contacts = new HashSet<(int, int, bool)>();
		// Friction of Unity's default material, and the bodies it slowed in this step (once each).
		const float Friction = 0.6f;
		static HashSet<Rigidbody> s_Rubbed = new HashSet<Rigidbody>();
		static float s_Step;

		public static Vector3 gravity { get { return s_Gravity; } set { s_Gravity = value; } }

		class Contact
		{
			public Collider a, b;
			public Rigidbody bodyA, bodyB;
			public bool trigger;
		}

		// Forgets gravity changes and the contacts of the last step (for a fresh start of the loop).
		internal static void ResetState()
		{
			s_Gravity = new Vector3(0f, -9.81f, 0f);
			s_Contacts = new HashSet<(int, int, bool)>();
		}

		internal static void Simulate(float dt)
		{
			s_Step = dt;
			s_Rubbed.Clear();
			foreach (Rigidbody body in Engine.LiveComponents<Rigidbody>())
				body.Step(dt);

			List<Collider> colliders = new List<Collider>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Collider c in Engine.LiveComponents<Collider>())
			{
				if (!c.enabled) continue;
				colliders.Add(c);
				bodies.Add(c.attachedRigidbody);
			}

			HashSet<(int, int, bool)> current = new HashSet<(int, int, bool)>();
			List<Contact> found = new List<Contact>();
			List<(float volume, int index)> candidates = new List<(float, int)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				Rigidbody bodyA = bodies[i];
				if (bodyA == null) continue;
				Bounds boundsA = colliders[i].bounds;
				candidates.Clear();
				for (int j = 0; j < colliders.Count; j++)
				{
					float volume;
					if (j != i && bodies[j] != bodyA && Touching(boundsA, colliders[j].bounds, out volume))
						candidates.Add((volume, j));
				}
				// The deepest contacts first, so that a body resting across two boxes is lifted by the one under it.
				candidates.Sort((p, q) => p.volume != q.volume ? q.volume.CompareTo(p.volume) : p.index.CompareTo(q.index));
				foreach ((float volume, int index) candidate in candidates)
				{
					Collider a = colliders[i], b = colliders[candidate.index];
					Rigidbody bodyB = bodies[candidate.index];
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && (bodyA.isKinematic && (bodyB == null || bodyB.isKinematic))) continue;
					(int, int, bool) key = Key(a, b, trigger);
					if (current.Contains(key)) continue;
					Bounds ba = a.bounds, bb = b.bounds;
					float unused;
					if (!Touching(ba, bb, out unused)) continue;
					Contact contact = new Contact { a = a, b = b, bodyA = bodyA, bodyB = bodyB, trigger = trigger };
					if (!trigger) Separate(bodyA, bodyB, ba, bb);
					current.Add(key);
					found.Add(contact);
				}
			}

			HashSet<(int, int, bool)> previous = s_Contacts;
			s_Contacts = current;
			foreach (Contact contact in found)
				Send(contact, previous.Contains(Key(contact.a, contact.b, contact.trigger)) ? "Stay" : "Enter");
		}

		static (int, int, bool) Key(Collider a, Collider b, bool trigger)
		{
			int ia = a.GetInstanceID(), ib = b.GetInstanceID();
			return ia < ib ? (ia, ib, trigger) : (ib, ia, trigger);
		}

		static float Penetration(Bounds a, Bounds b, int axis)
		{
			return Mathf.Min(a.max[axis] - b.min[axis], b.max[axis] - a.min[axis]);
		}

		static bool Touching(Bounds a, Bounds b, out float volume)
		{
			volume = 1f;
			for (int axis = 0; axis < 3; axis++)
			{
				float depth = Penetration(a, b, axis);
				if (depth <= -ContactOffset) return false;
				volume *= Mathf.Max(0f, depth);
			}
			return true;
		}

		// Pushes the non-kinematic side(s) apart along the axis of least overlap (by mass when both can move),
		// and stops the velocity of each pushed body that was moving into the other; one pushed up rubs on the ground.
		static void Separate(Rigidbody bodyA, Rigidbody bodyB, Bounds a, Bounds b)
		{
			int axis = 0;
			float depth = float.MaxValue;
			for (int k = 0; k < 3; k++)
			{
				float d = Penetration(a, b, k);
				if (d < depth) { depth = d; axis = k; }
			}
			bool freeA = !bodyA.isKinematic && !bodyA.IsFrozen(axis);
			bool freeB = bodyB != null && !bodyB.isKinematic && !bodyB.IsFrozen(axis);
			if (!freeA && !freeB) return;
			float shareA = freeA ? 1f : 0f, shareB = freeB ? 1f : 0f;
			if (freeA && freeB)
			{
				float total = bodyA.mass + bodyB.mass;
				shareA = total > 0f ? bodyB.mass / total : 0.5f;
				shareB = 1f - shareA;
			}
			// +1: A leaves towards +axis, B towards -axis.
			float sign = a.max[axis] - b.min[axis] < b.max[axis] - a.min[axis] ? -1f : 1f;
			Vector3 direction = Vector3.zero;
			direction[axis] = sign;
			if (freeA) Push(bodyA, axis, direction, depth * shareA);
			if (freeB) Push(bodyB, axis, -direction, depth * shareB);
		}

		static void Push(Rigidbody body, int axis, Vector3 direction, float distance)
		{
			if (distance > 0f) body.position += direction * distance;
			Vector3 velocity = body.velocity;
			if (velocity[axis] * direction[axis] < 0f)
				velocity[axis] = 0f;
			// Resting on a solid collider, the body's velocity along the ground slows, never reversing.
			if (direction.y > 0f && s_Rubbed.Add(body))
			{
				Vector3 along = new Vector3(velocity.x, 0f, velocity.z);
				float speed = along.magnitude;
				if (speed > 0f) velocity -= along * (Mathf.Min(speed, Friction * s_Gravity.magnitude * s_Step) / speed);
			}
			body.velocity = velocity;
		}

		static void Send(Contact contact, string phase)
		{
			if (contact.trigger)
			{
				SendTo(contact.a, contact.bodyA, "OnTrigger" + phase, contact.b);
				SendTo(contact.b, contact.bodyB, "OnTrigger" + phase, contact.a);
			}
			else
			{
				SendTo(contact.a, contact.bodyA, "OnCollision" + phase, new Collision(contact.b, contact.bodyB));
				SendTo(contact.b, contact.bodyB, "OnCollision" + phase, new Collision(contact.a, contact.bodyA));
			}
		}

		static void SendTo(Collider collider, Rigidbody body, string message, object argument)
		{
			if (collider == null) return;
			GameObject target = collider.gameObject;
			if (target != null && target.activeInHierarchy)
				target.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
			if (body != null && body.gameObject != target && body.gameObject != null && body.gameObject.activeInHierarchy)
				body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
		}
	}
}
