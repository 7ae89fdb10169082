/*
 * Subclasses say what a touching collider emits. Every trigger or collision enter and stay calls
 * Hit, which records the amount, the frame number and the direction. When several hits land in one
 * frame, the last one processed wins.
 */
using UnityEngine;

//	触れた相手から受ける（当たったフレームだけ値が立つ。無効の間は受けない）
public abstract class HitListener : MonoBehaviour
{
	private float hitDamage;
	private Vector3 hitDirection;
	private int hitFrame = -1;

	//	有効で当たったフレームだけ、受けた量
	public float damage
	{
		// Comparing with Time.frameCount makes the value expire by itself at the next frame, with
		// no reset needed.
		get { return enabled && hitFrame == Time.frameCount ? hitDamage : 0; }
	}

	//	有効で当たったフレームだけ、相手への向き
	public Vector3 direction
	{
		get { return enabled && hitFrame == Time.frameCount ? hitDirection : Vector3.zero; }
	}

	//	other が与える量（与えないなら負）
	protected abstract float Emitted(Collider other);

	void OnTriggerEnter(Collider other) { Hit(other); }
	void OnTriggerStay(Collider other) { Hit(other); }
	void OnCollisionEnter(Collision collision) { Hit(collision.collider); }
	void OnCollisionStay(Collision collision) { Hit(collision.collider); }

	private void Hit(Collider other)
	{
		float emitted = Emitted(other);
		if (!enabled || emitted < 0) return;
		hitFrame = Time.frameCount;
		hitDamage = emitted;
		// The direction points from this object toward the other and is not normalized.
		hitDirection = other.transform.position - transform.position;
	}
}
