/*
 * The charge glow is a Resources prefab copy spawned at position and destroyed one second later.
 */
using UnityEngine;

//	ウィルダが弾をためる時の光（position に出して消す）
public static class WildaChargeEffect
{
	public static void Raise(Vector3 position)
	{
		var effect = (GameObject)Object.Instantiate(Resources.Load("General/Effects/WildaChargeEffect"), position, Quaternion.identity);
		Object.Destroy(effect, 1);
	}
}
