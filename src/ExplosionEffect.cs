using UnityEngine;

//	爆発（position に出して消す）
public static class ExplosionEffect
{
	public static void Raise(Vector3 position, bool attack, bool damage = true)
	{
		var effect = (GameObject)Object.Instantiate(Resources.Load("General/Effects/ExplosionEffect"), position, Quaternion.identity);
		Object.Destroy(effect, 1);
	}
}
