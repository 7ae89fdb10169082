/*
 * Each LateUpdate moves a shadow prefab copy, made on first use and not parented to the object, to
 * the object's feet; it is hidden on disable and destroyed with the component.
 */
using UnityEngine;

//	影を落とす（size が NaN ならコライダーの幅）
public class ShadowCaster : MonoBehaviour
{
	public float size = float.NaN;
	private GameObject shadow;

	public static ShadowCaster Attach(GameObject obj)
	{
		return Attach(obj, float.NaN);
	}

	public static ShadowCaster Attach(GameObject obj, float size)
	{
		var it = obj.GetComponent<ShadowCaster>();
		if (it == null) it = obj.AddComponent<ShadowCaster>();
		it.size = size;
		return it;
	}

	void LateUpdate()
	{
		if (shadow == null) shadow = (GameObject)Instantiate(Resources.Load("General/Effects/Shadow"));
		// With size NaN and a collider 2 wide, the shadow is 2 by 2; with neither, it is 1 by 1.
		float width = !float.IsNaN(size) ? size : collider != null ? collider.bounds.size.x : 1;
		Vector3 foot = collider != null ? new Vector3(transform.position.x, collider.bounds.min.y, transform.position.z) : transform.position;
		shadow.transform.position = foot;
		shadow.transform.localScale = new Vector3(width, 1, width);
		shadow.SetActive(true);
	}

	void OnDisable()
	{
		if (shadow != null) shadow.SetActive(false);
	}

	void OnDestroy()
	{
		if (shadow != null) Destroy(shadow);
	}
}
