/*
 * Calls ExplosionEffect.Raise with the small explosion prefab path and a fixed 1.
 */
using UnityEngine;

//	小さな爆発（position に出して消す）。attack なら爆風が敵に、damage ならプレイヤーに当たる
public static class SmallExplosionEffect
{
	public static void Raise(Vector3 position, bool attack, bool damage)
	{
		ExplosionEffect.Raise("General/Effects/SmallExplosionEffect", 1, position, attack, damage);
	}
}
