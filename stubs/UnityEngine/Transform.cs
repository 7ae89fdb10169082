// Stand-in for the Unity engine (UnityEngine.Transform): the hierarchy and the local and world placement; not Unity's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform mParent;

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
				bool wasLive = Engine.IsLive(gameObject);
				// Nothing here stops making a transform its own ancestor; Unity refuses such a
				// parent.
				SetParentLocal(value);
				position = p; rotation = r;
				Vector3 ps = mParent == null ? Vector3.one : mParent.lossyScale;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
				bool live = Engine.IsLive(gameObject);
				if (wasLive && !live) Engine.Deactivate(gameObject);
				if (!wasLive && live) Engine.Activate(gameObject);
			}
		}
		internal void SetParentLocal(Transform value)
		{
			if (mParent != null) mParent.children.Remove(this);
			mParent = value;
			if (value != null) value.children.Add(this);
		}

		public Transform root { get { return mParent == null ? this : mParent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Enumerates a copy of the children list, so reparenting inside a foreach still reaches
		/// every child here, while Unity's enumerator reads children by index live and can skip
		/// some.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
			set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return mParent == null ? v : mParent.TransformPoint(v);
		}
		// The world box around a box given in this transform's space (the bounds of colliders and renderers).
		internal Bounds TransformBounds(Bounds local)
		{
			Vector3 min = local.min, max = local.max;
			var world = new Bounds(TransformPoint(min), Vector3.zero);
			for (int i = 1; i < 8; i++)
				world.Encapsulate(TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
			return world;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = mParent == null ? p : mParent.InverseTransformPoint(p);
			v = Quaternion.Inverse(localRotation) * (v - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public void LookAt(Vector3 target)
		{
			Vector3 d = target - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
		}
	}
}
