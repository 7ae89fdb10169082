// Stand-in for the Unity engine (UnityEngine.HideFlags); not Unity's code.
namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, NotEditable = 8 }
}
