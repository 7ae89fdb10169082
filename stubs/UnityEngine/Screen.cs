// Stand-in for the Unity engine (UnityEngine.Screen): the window size, which the host may set; not Unity's code.
namespace UnityEngine
{
	public static class Screen
	{
		// host: Host.SetScreen sets the size.
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 800;
		public static bool fullScreen { get; set; }
	}
}
