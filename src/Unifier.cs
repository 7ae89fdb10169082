using UnityEngine;
using System.Collections.Generic;

//	DestroyForever で消したものは、シーンを読み直しても出てこない
public class Unifier : MonoBehaviour
{
	private static HashSet<string> gone = new HashSet<string>();
	private string key;

	public static Unifier Attach(GameObject obj)
	{
		var it = obj.GetComponent<Unifier>();
		return it != null ? it : obj.AddComponent<Unifier>();
	}

	void Awake()
	{
		key = Application.loadedLevelName + "/" + name + "/" + transform.position;
		if (gone.Contains(key)) Destroy(gameObject);
	}

	public void DestroyForever()
	{
		gone.Add(key);
		Destroy(gameObject);
	}
}
