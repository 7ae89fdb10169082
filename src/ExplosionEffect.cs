/*
 * Spawns the visual prefab for one second, plus a separate trigger box that carries attack and/or
 * damage emitters for 0.2 seconds. Listeners touching that box register hits while it exists.
 */
using UnityEngine;

//	爆発（position に出して消す）。attack なら爆風が敵に、damage ならプレイヤーに当たる
public static class ExplosionEffect
{
	public static void Raise(Vector3 position, bool attack, bool damage = true)
	{
		// Uses a blast box 2 units on each side.
		Raise("General/Effects/ExplosionEffect", 2, position, attack, damage);
	}

	//	size 四方の爆風は 0.2 秒だけ当たる
	internal static void Raise(string path, float size, Vector3 position, bool attack, bool damage)
	{
		var effect = (GameObject)Object.Instantiate(Resources.Load(path), position, Quaternion.identity);
		Object.Destroy(effect, 1);
		var blast = new GameObject("Blast");
		blast.transform.position = position;
		BoxCollider area = blast.AddComponent<BoxCollider>();
		// With size 2, the box reaches 1 unit from the position along each axis.
		area.size = Vector3.one * size;
		area.isTrigger = true;
		if (attack) AttackEmitter.Attach(blast);
		if (damage) DamageEmitter.Attach(blast);
		Object.Destroy(blast, 0.2f);
	}
}
