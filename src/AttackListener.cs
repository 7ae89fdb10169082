/*
 * Gives HitListener the damage of the touching object's AttackEmitter.
 */
using UnityEngine;

//	攻撃を受ける（触れた AttackEmitter から。無効の間は受けない）
public class AttackListener : HitListener
{
	public static AttackListener Attach(GameObject obj)
	{
		var it = obj.GetComponent<AttackListener>();
		return it != null ? it : obj.AddComponent<AttackListener>();
	}

	protected override float Emitted(Collider other)
	{
		var emitter = other.GetComponent<AttackEmitter>();
		// A missing or disabled emitter yields -1, which HitListener treats as no hit; damage 0
		// still counts as a hit.
		return emitter != null && emitter.enabled ? emitter.damage : -1;
	}
}
