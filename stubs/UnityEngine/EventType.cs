// Stand-in for the Unity engine (UnityEngine.EventType); not Unity's code.
namespace UnityEngine
{
	public enum EventType { MouseUp = 1, Repaint = 7 }
}
