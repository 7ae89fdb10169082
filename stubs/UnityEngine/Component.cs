// Stand-in for the Unity engine (UnityEngine.Component): a part of a GameObject, with Unity 4's shortcuts; not Unity's code.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectField;
		internal bool awoken, started, onEnabled;

		public GameObject gameObject { get { return gameObjectField; } }
		public Transform transform { get { return gameObjectField.transform; } }
		public override string name { get { return gameObjectField.name; } set { gameObjectField.name = value; } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : Component { return gameObjectField.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return gameObjectField.GetComponents<T>(); }
	}
}
