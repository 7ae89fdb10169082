/*
 * Holds a single view name string, null by default; Attach reuses an existing component.
 */
using UnityEngine;

//	見た目の名前（行動が書き、View が読む。null はふだんの見た目）
public class ViewParameter : MonoBehaviour
{
	public string view = null;

	public static ViewParameter Attach(GameObject obj)
	{
		var it = obj.GetComponent<ViewParameter>();
		return it != null ? it : obj.AddComponent<ViewParameter>();
	}
}
