/*
 * Creates a child glow from the Light prefab on Start, centred on the object, and hides or shows
 * it as the component is disabled or enabled.
 */
using UnityEngine;

//	まわりを照らす（range が NaN なら 1）
public class LightCaster : MonoBehaviour
{
	public float range = float.NaN;
	private GameObject glow;

	public static LightCaster Attach(GameObject obj, float range)
	{
		var it = obj.GetComponent<LightCaster>();
		if (it == null) it = obj.AddComponent<LightCaster>();
		it.range = range;
		return it;
	}

	void Start()
	{
		glow = (GameObject)Instantiate(Resources.Load("General/Effects/Light"));
		glow.transform.parent = transform;
		glow.transform.localPosition = Vector3.zero;
		// Range is read only here, so changing it after Start leaves the glow's size unchanged.
		glow.transform.localScale = Vector3.one * (float.IsNaN(range) ? 1 : range);
	}

	void OnEnable()
	{
		if (glow != null) glow.SetActive(true);
	}

	void OnDisable()
	{
		if (glow != null) glow.SetActive(false);
	}
}
