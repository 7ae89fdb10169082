// Stand-in for the Unity engine (UnityEngine.Time): the clock of the player loop; not Unity's code.
namespace UnityEngine
{
	public static class Time
	{
		internal static float timeField, deltaTimeField;

		public static float time { get { return Engine.inFixedStep ? fixedTime : timeField; } }
		public static float deltaTime { get { return Engine.inFixedStep ? fixedDeltaTime : deltaTimeField; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static float fixedTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
	}
}
