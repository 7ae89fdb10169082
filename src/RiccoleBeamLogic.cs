/*
 * Beam projectile whose collider starts as a trigger. It is destroyed on a collision after its
 * first second, as soon as it takes any damage, or once 3 seconds have passed.
 */
using UnityEngine;

public class RiccoleBeamLogic : MonoBehaviour {

	float timer = 0f;
	float explodeTimer = 0f;
	bool explodable;
	bool exploding;

	AttackListener attackListener;
	DamageEmitter damageEmitter;
	
	public AudioClip BombExplode;
	
	void OnCollisionEnter(Collision collision){
		if(timer > 1f){
			Destroy(gameObject);
		}			
	}

	void Awake(){
		ShadowCaster.Attach(gameObject);
		collider.isTrigger = true;
		// GetComponent does not add anything, so the prefab must already carry an AttackListener
		// for Update to work.
		attackListener = gameObject.GetComponent<AttackListener> ();
		damageEmitter = gameObject.GetComponent<DamageEmitter> ();
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if (attackListener.damage > 0) {
			Destroy(gameObject);
		}
		// This hard lifetime limit removes the beam even if it never hits anything.
		if(timer > 3f){
			Destroy(gameObject);
		}
	}
}
