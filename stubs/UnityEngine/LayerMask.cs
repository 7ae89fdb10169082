// Stand-in for the Unity engine (UnityEngine.LayerMask): plain maths for the game's scripts; not Unity's code.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_BuiltinLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_BuiltinLayers.Length; i++)
				if (s_BuiltinLayers[i] != null && s_BuiltinLayers[i] == layerName) return i;
			return -1;
		}
	}
}
