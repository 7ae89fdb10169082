/*
 * Holds a life value and its maximum; Attach reuses an existing component or adds a new one.
 */
using UnityEngine;

//	体力
public class LifeParameter : MonoBehaviour
{
	public float life = 1;
	public float maxLife = 1;

	public static LifeParameter Attach(GameObject obj)
	{
		var it = obj.GetComponent<LifeParameter>();
		return it != null ? it : obj.AddComponent<LifeParameter>();
	}
}
