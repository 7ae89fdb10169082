/*
 * Wraps Resources.Load, and Prepare loads an asset while dropping the reference.
 */
using UnityEngine;

public class ResourceSingleton : MonoBehaviour
{
	public static void Prepare(string path)
	{
		Resources.Load(path);
	}

	public static Object Load(string path)
	{
		return Resources.Load(path);
	}
}
