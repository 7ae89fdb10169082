/*
 * Two short-lived projectile behaviours. RiccoleFireLogic grows over three seconds and removes
 * itself when damaged, after three seconds, or on a collision once older than one second.
 * RiccoleBombLogic starts as a trigger, turns solid after 0.2 s, and explodes on its first
 * collision or hit. Both fetch AttackListener rather than attaching it, so it must already be on
 * the object.
 */
using UnityEngine;

public class RiccoleFireLogic : MonoBehaviour {
	private float timer=0f;
	private float explodeTimer=0f;
	private bool explodable=false;
	private bool exploding=false;
	private AttackListener attackListener;
	private DamageEmitter damageEmitter;
	void OnCollisionEnter(Collision collision) {
		if(timer>1f) Destroy(gameObject);
	}
	void Awake() {
		ShadowCaster.Attach(gameObject);
		collider.isTrigger=true;
		attackListener=gameObject.GetComponent<AttackListener>();
		damageEmitter=gameObject.GetComponent<DamageEmitter>();
	}
	void Update() {
		timer+=Time.deltaTime;
		// Scale goes from 0.5 at spawn to 1.5 at three seconds; at 1 s it is about 0.83.
		transform.localScale=Vector3.one*(Mathf.Clamp01(timer/3)+0.5f);

		if(attackListener.damage>0) Destroy(gameObject);
		if(timer>3) {
			Destroy(gameObject);
		}
	}
}

public class RiccoleBombLogic : MonoBehaviour {
	private float timer=0f;
	private float explodeTimer=0f;
	private bool explodable=false;
	private bool exploding=false;
	private AttackListener attackListener;
	private DamageEmitter damageEmitter;
	void OnCollisionEnter(Collision collision) {
		if(!exploding)
			explodable=true;
	}
	void Awake() {
		ShadowCaster.Attach(gameObject);
		// While the bomb is a trigger, OnCollisionEnter cannot fire, so it cannot explode against
		// the thrower in its first 0.2 s.
		collider.isTrigger=true;
		attackListener=gameObject.GetComponent<AttackListener>();
		damageEmitter=gameObject.GetComponent<DamageEmitter>();
	}
	void Update() {
		timer+=Time.deltaTime;
		if(attackListener.damage>0 && !exploding) {
			explodable=true;
		}
		if(timer>0.2f)
			collider.isTrigger=false;
		// exploding is set before Destroy, so a collision later in the same frame cannot request a
		// second explosion.
		if(explodable) {
			explodable=false;
			exploding=true;
			SmallExplosionEffect.Raise(transform.position,false,true);
			Destroy(gameObject);
		}
	}
}
