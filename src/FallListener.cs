/*
 * Positive is true while the object's y is below BOTTOM; a y of exactly -100 does not count as a
 * fall.
 */
using UnityEngine;

//	奈落に落ちたか（世界の底より下）
public class FallListener : MonoBehaviour
{
	//	いちばん深い場所（y = -61 の地下）より下
	private const float BOTTOM = -100;

	public static FallListener Attach(GameObject obj)
	{
		var it = obj.GetComponent<FallListener>();
		return it != null ? it : obj.AddComponent<FallListener>();
	}

	public bool Positive
	{
		get { return transform.position.y < BOTTOM; }
	}
}
