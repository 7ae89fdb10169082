// Stand-in for the Unity engine (UnityEngine.Debug): the console, written to standard error; not Unity's code.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Host.exceptions.Add(exception); Console.Error.WriteLine(exception); }
	}
}
