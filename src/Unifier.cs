/*
 * On waking, keys the object by scene name, object name and position, and destroys it at once if
 * stage user data has that key set; DestroyForever sets the key.
 */
using UnityEngine;

//	DestroyForever で消したものは、そのステージの間（シーンを読み直しても）出てこない
public class Unifier : MonoBehaviour
{
	private string key;

	public static Unifier Attach(GameObject obj)
	{
		var it = obj.GetComponent<Unifier>();
		return it != null ? it : obj.AddComponent<Unifier>();
	}

	void Awake()
	{
		key = "Unifier/" + Application.loadedLevelName + "/" + name + "/" + transform.position;
		if (ProgressSingleton.StageUserData.ReadBool(key, false)) Destroy(gameObject);
	}

	public void DestroyForever()
	{
		ProgressSingleton.StageUserData.WriteBool(key, true);
		Destroy(gameObject);
	}
}
