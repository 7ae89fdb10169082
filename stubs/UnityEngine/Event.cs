// Stand-in for the Unity engine (UnityEngine.Event): the GUI event of the current OnGUI call; not Unity's code.
namespace UnityEngine
{
	public sealed class Event
	{
		public static Event current { get; internal set; }
		public EventType rawType { get; private set; }
		internal Event(EventType type) { rawType = type; }
	}
}
