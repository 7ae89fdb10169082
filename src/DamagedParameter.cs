/*
 * Holds a flag that other components set and read; Attach reuses an existing instance instead of
 * adding another.
 */
using UnityEngine;

//	ダメージ直後の無敵中
public class DamagedParameter : MonoBehaviour
{
	public bool damaged = false;

	public static DamagedParameter Attach(GameObject obj)
	{
		var it = obj.GetComponent<DamagedParameter>();
		return it != null ? it : obj.AddComponent<DamagedParameter>();
	}
}
