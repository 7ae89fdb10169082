/*
 * Hammer projectile. Its collider is a trigger for the first 0.2 seconds and solid afterwards, and
 * the object is destroyed once 2 seconds have passed, whatever it has hit.
 */
using UnityEngine;

public class RiccoleHammerLogic : MonoBehaviour {

	float timer = 0f;
	float explodeTimer = 0f;
	bool explodable;
	bool exploding;
	AttackListener attackListener;
	DamageEmitter damageEmitter;

	void Awake(){
		ShadowCaster.Attach(gameObject);
		collider.isTrigger = true;
		attackListener = gameObject.GetComponent<AttackListener> ();
		damageEmitter = gameObject.GetComponent<DamageEmitter> ();
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if(timer > 0.2f){
			// This runs every frame after 0.2 seconds, so the collider stays solid for the rest of
			// its life.
			collider.isTrigger = false;
		}
		if(timer > 2f){
			explodable = false;
			exploding = true;
			Destroy(gameObject);
		}
	}
}
