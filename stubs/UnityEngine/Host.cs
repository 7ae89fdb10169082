// Stand-in for the Unity engine: the host members that Unity does not have. The start (examples/Play) and the tests do Unity's
// part through this class: register scene builders and resources, set the input, and step the player loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Has no Unity counterpart. It stores the scene builders, caught exceptions, the quit flag and
	/// the frame length. It fills Input's tables, and Press and Release stamp these with the next
	/// frame's number. Step and Run advance Engine frames of frameTime each. Reset empties the
	/// static tables and sets the clocks back to zero between runs.
	/// </summary>
	public static class Host
	{
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		public static readonly List<Exception> exceptions = new List<Exception>();
		public static Action<string> SceneLoaded;
		public static bool quitRequested;
		public static float frameTime = 1f / 60f;

		public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void RegisterResource(string path, Object asset) { Resources.assets[path] = asset; }
		public static GameObject CreatePrefab(string path)
		{
			var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			go.isAsset = true;
			RegisterResource(path, go);
			return go;
		}
		public static void LoadScene(string name) { Application.LoadLevel(name); Step(); }
		public static bool isPlaying { set { Application.isPlaying = value; } }
		public static string persistentDataPath { set { Application.dataPath = value; } }
		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

		public static void Press(string button)
		{
			if (Input.held.Add(button)) Input.downFrame[button] = Time.frameCount + 1;
		}
		public static void Release(string button)
		{
			if (!Input.held.Remove(button)) return;
			Input.upFrame[button] = Time.frameCount + 1;
			if (button.StartsWith("mouse ")) Input.mouseUpFrame = Time.frameCount + 1;
		}
		public static void Press(KeyCode key) { Press(key.ToString()); }
		public static void Release(KeyCode key) { Release(key.ToString()); }
		public static void PressMouse(int button) { Press("mouse " + button); }
		public static void ReleaseMouse(int button) { Release("mouse " + button); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
		public static void SetTouches(params Touch[] touches) { Input.touches = touches; }

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Engine.Frame(frameTime);
		}
		public static void Run(float seconds)
		{
			float end = Time.timeField + seconds - frameTime * 0.5f * Time.timeScale;
			while (Time.timeField < end) Engine.Frame(frameTime);
		}

		public static void Reset()
		{
			foreach (GameObject go in Engine.objects.ToArray()) Engine.DestroyNow(go);
			Engine.objects.Clear();
			Engine.coroutines.Clear();
			Engine.invokes.Clear();
			Engine.pendingLevel = null;
			Engine.destroys.Clear();
			Physics.ResetState();
			Resources.assets.Clear();
			scenes.Clear();
			exceptions.Clear();
			SceneLoaded = null;
			quitRequested = false;
			Input.held.Clear(); Input.downFrame.Clear(); Input.upFrame.Clear(); Input.axes.Clear();
			Input.touches = new Touch[0]; Input.mousePosition = Vector3.zero; Input.mouseUpFrame = -1;
			Time.timeField = Time.deltaTimeField = 0f;
			Time.fixedTime = 0f; Time.frameCount = 0; Time.timeScale = 1f;
			Application.isPlaying = true;
			Application.loadedLevelName = ""; Application.loadedLevel = -1;
		}
	}
}
