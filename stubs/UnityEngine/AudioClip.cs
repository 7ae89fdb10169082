// Stand-in for the Unity engine (UnityEngine.AudioClip): a named sound handle; holds and plays no samples; not Unity's code.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal AudioClip() { }
	}
}
