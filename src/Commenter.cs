/*
 * Holds lines of text on a scene object for other components to read; the array starts empty
 * rather than null.
 */
using UnityEngine;

//	シーンのオブジェクトに置く文章（一行ずつ）
public class Commenter : MonoBehaviour
{
	public string[] text = new string[0];

	public static Commenter Attach(GameObject obj)
	{
		var it = obj.GetComponent<Commenter>();
		return it != null ? it : obj.AddComponent<Commenter>();
	}
}
