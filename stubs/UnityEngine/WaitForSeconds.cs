// Stand-in for the Unity engine (UnityEngine.WaitForSeconds): a coroutine waits this many seconds of scaled time; not Unity's code.
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
