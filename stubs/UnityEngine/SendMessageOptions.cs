// Stand-in for the Unity engine (UnityEngine.SendMessageOptions); not Unity's code.
namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
