// Stand-in for the Unity engine (UnityEngine.Touch): one finger on the screen, as the host sets it; not Unity's code.
namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 deltaPosition;
	}
}
