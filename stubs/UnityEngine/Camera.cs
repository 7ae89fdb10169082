// Stand-in for the Unity engine (UnityEngine.Camera): keeps the view settings and projects points; renders nothing; not Unity's code.
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.LiveComponents<Camera>())
					if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		/// <summary>
		/// Screen ratio only here; Unity's aspect can also be set.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = local.z * (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
			return new Vector3(0.5f + local.x / (2f * halfHeight * aspect), 0.5f + local.y / (2f * halfHeight), local.z);
		}
	}
}
