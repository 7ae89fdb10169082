/*
 * Stores a per-object time scale, 1 by default; Attach reuses an existing component.
 */
using UnityEngine;

//	時間の速さ（溜めの間の遅い動きなど）
public class ScaleParameter : MonoBehaviour
{
	public float timeScale = 1;

	public static ScaleParameter Attach(GameObject obj)
	{
		var it = obj.GetComponent<ScaleParameter>();
		return it != null ? it : obj.AddComponent<ScaleParameter>();
	}
}
