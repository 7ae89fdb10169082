// Stand-in for the Unity engine (UnityEngine.PhysicMaterial): plain physics for the game's scripts; not Unity's code.
namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
	}
}
