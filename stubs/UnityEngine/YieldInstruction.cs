// Stand-in for the Unity engine (UnityEngine.YieldInstruction): what a coroutine may yield; not Unity's code.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
