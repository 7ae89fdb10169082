// Stand-in for the Unity engine (UnityEngine.Application): scene loading through the builders the host registered; not Unity's code.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IoGame");

		public static bool isPlaying { get; internal set; } = true;
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static string persistentDataPath { get { Directory.CreateDirectory(dataPath); return dataPath; } }

		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static void LoadLevel(int index) { Engine.pendingLevel = Host.scenes[index].Key; }
		public static void Quit() { Host.quitRequested = true; }
	}
}
