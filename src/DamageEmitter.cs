/*
 * Marks an object as hurting the player; DamageListener reads damage, 0.25 by default, only while
 * this is enabled.
 */
using UnityEngine;

//	触れたプレイヤーにダメージを与える（触れた DamageListener に damage を渡す）
public class DamageEmitter : MonoBehaviour
{
	public float damage = 0.25f;

	public static DamageEmitter Attach(GameObject obj)
	{
		var it = obj.GetComponent<DamageEmitter>();
		return it != null ? it : obj.AddComponent<DamageEmitter>();
	}
}
