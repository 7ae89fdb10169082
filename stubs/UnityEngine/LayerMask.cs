// Stand-in for the Unity engine (UnityEngine.LayerMask): plain maths for the game's scripts; not Unity's code.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_BuiltinLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_BuiltinLayers.Length; i++)
				if (s_BuiltinLayers[i] != null && s_BuiltinLayers[i] == layerName) return i;
			return -1;
		}
	}
}
