/*
 * Marks an object as dealing damage to enemies; AttackListener reads damage only while this
 * component is enabled.
 */
using UnityEngine;

//	攻撃を当てる（触れた AttackListener に damage を渡す）
public class AttackEmitter : MonoBehaviour
{
	public float damage = 1;

	public static AttackEmitter Attach(GameObject obj)
	{
		var it = obj.GetComponent<AttackEmitter>();
		return it != null ? it : obj.AddComponent<AttackEmitter>();
	}
}
