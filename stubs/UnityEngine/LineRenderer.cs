// Stand-in for the Unity engine (UnityEngine.LineRenderer): keeps the points and widths so results can be read back; draws nothing; not Unity's code.
namespace UnityEngine
{
	public sealed class LineRenderer : Renderer
	{
		Vector3[] mPositions = new Vector3[0];
		float mStartWidth = 1f, mEndWidth = 1f;
		bool mUseWorldSpace = true;

		public bool useWorldSpace { get { return mUseWorldSpace; } set { mUseWorldSpace = value; } }
		// Read-back members (Unity 4 has only the setters): the widths and points last set.
		public float startWidth { get { return mStartWidth; } }
		public float endWidth { get { return mEndWidth; } }
		public int positionCount { get { return mPositions.Length; } }
		public Vector3 GetPosition(int index) { return mPositions[index]; }

		public void SetWidth(float start, float end) { mStartWidth = start; mEndWidth = end; }
		public void SetVertexCount(int count) { System.Array.Resize(ref mPositions, System.Math.Max(0, count)); }
		public void SetPosition(int index, Vector3 position)
		{
			if (index >= 0 && index < mPositions.Length) mPositions[index] = position;
		}
	}
}
