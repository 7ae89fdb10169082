// Stand-in for the Unity engine (UnityEngine.ExecuteInEditMode): marks a script that also runs in the editor; not Unity's code.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
