/*
 * Gives HitListener the damage of a touching, enabled DamageEmitter.
 */
using UnityEngine;

//	敵に触れられてダメージを受ける（触れた DamageEmitter から。無効の間は受けない）
public class DamageListener : HitListener
{
	public static DamageListener Attach(GameObject obj)
	{
		var it = obj.GetComponent<DamageListener>();
		return it != null ? it : obj.AddComponent<DamageListener>();
	}

	protected override float Emitted(Collider other)
	{
		var emitter = other.GetComponent<DamageEmitter>();
		// Without an enabled emitter this returns -1, so HitListener ignores the contact.
		return emitter != null && emitter.enabled ? emitter.damage : -1;
	}
}
