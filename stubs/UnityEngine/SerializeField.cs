// Stand-in for the Unity engine (UnityEngine.SerializeField): a private field that Instantiate copies; not Unity's code.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
