// Stand-in for the Unity engine (UnityEngine.Input): buttons, axes, keys, mouse and touches as the host sets them; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<string> held = new HashSet<string>();
		internal static readonly Dictionary<string, int> downFrame = new Dictionary<string, int>(), upFrame = new Dictionary<string, int>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static int mouseUpFrame = -1;

		public static bool multiTouchEnabled { get; set; }
		public static Touch[] touches { get; internal set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Vector3 mousePosition { get; internal set; }

		static int Frame(Dictionary<string, int> frames, string name) { int f; return frames.TryGetValue(name, out f) ? f : -1; }
		public static bool GetButton(string name) { return held.Contains(name); }
		public static bool GetButtonDown(string name) { return Frame(downFrame, name) == Time.frameCount; }
		public static bool GetButtonUp(string name) { return Frame(upFrame, name) == Time.frameCount; }
		/// <summary>
		/// Unknown names give 0; Unity throws for undefined axes.
		/// </summary>
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		public static bool GetKeyUp(KeyCode key) { return GetButtonUp(key.ToString()); }
		public static bool GetMouseButton(int button) { return GetButton("mouse " + button); }
		public static bool GetMouseButtonDown(int button) { return GetButtonDown("mouse " + button); }
		/// <summary>
		/// Down and up frames stay, so GetButtonDown can still be true this frame, unlike Unity.
		/// </summary>
		public static void ResetInputAxes() { axes.Clear(); held.Clear(); }
	}
}
