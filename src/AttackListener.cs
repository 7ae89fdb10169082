using UnityEngine;

//	攻撃を受ける（触れた AttackEmitter から。無効の間は受けない）
public class AttackListener : MonoBehaviour
{
	private float hitDamage;
	private Vector3 hitDirection;
	private int hitFrame = -1;

	public static AttackListener Attach(GameObject obj)
	{
		var it = obj.GetComponent<AttackListener>();
		return it != null ? it : obj.AddComponent<AttackListener>();
	}

	//	有効で当たったフレームだけ、受けた量
	public float damage
	{
		get { return enabled && hitFrame == Time.frameCount ? hitDamage : 0; }
	}

	//	有効で当たったフレームだけ、相手への向き
	public Vector3 direction
	{
		get { return enabled && hitFrame == Time.frameCount ? hitDirection : Vector3.zero; }
	}

	void OnTriggerEnter(Collider other) { Hit(other); }
	void OnTriggerStay(Collider other) { Hit(other); }
	void OnCollisionEnter(Collision collision) { Hit(collision.collider); }
	void OnCollisionStay(Collision collision) { Hit(collision.collider); }

	private void Hit(Collider other)
	{
		var emitter = other.GetComponent<AttackEmitter>();
		if (!enabled || emitter == null || !emitter.enabled) return;
		hitFrame = Time.frameCount;
		hitDamage = emitter.damage;
		hitDirection = emitter.transform.position - transform.position;
	}
}
