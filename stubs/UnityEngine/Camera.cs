// Stand-in for the Unity engine (UnityEngine.Camera): keeps the view settings and projects points; renders nothing; not Unity's code.
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		float mFieldOfView = 60f, mNear = 0.3f, mFar = 1000f, mOrthographicSize = 5f, mAspect = float.NaN, mDepth;
		bool mOrthographic;
		int mCullingMask = -1;
		Color mBackgroundColor = new Color(49f / 255f, 77f / 255f, 121f / 255f, 5f / 255f);

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.LiveComponents<Camera>())
					if (!c.destroyed && c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		public float fieldOfView { get { return mFieldOfView; } set { mFieldOfView = value; } }
		public float nearClipPlane { get { return mNear; } set { mNear = value; } }
		public float farClipPlane { get { return mFar; } set { mFar = value; } }
		public bool orthographic { get { return mOrthographic; } set { mOrthographic = value; } }
		public float orthographicSize { get { return mOrthographicSize; } set { mOrthographicSize = value; } }
		public float aspect { get { return float.IsNaN(mAspect) ? (float)Screen.width / Screen.height : mAspect; } set { mAspect = value; } }
		public int cullingMask { get { return mCullingMask; } set { mCullingMask = value; } }
		public float depth { get { return mDepth; } set { mDepth = value; } }
		public Color backgroundColor { get { return mBackgroundColor; } set { mBackgroundColor = value; } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = mOrthographic ? mOrthographicSize : local.z * (float)Math.Tan(mFieldOfView * 0.5f * Math.PI / 180.0);
			return new Vector3(0.5f + local.x / (2f * halfHeight * aspect), 0.5f + local.y / (2f * halfHeight), local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}
}
