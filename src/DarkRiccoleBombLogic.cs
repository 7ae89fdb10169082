/*
 * Bomb that explodes on its first collision or when it takes damage. Either event sets explodable,
 * and the next Update raises the explosion effect and destroys the object. The exploding flag
 * stops a second trigger once the explosion has started.
 */
using UnityEngine;

public class DarkRiccoleBombLogic : MonoBehaviour {

	float timer = 0f;
	float explodeTimer = 0f;
	bool explodable;
	bool exploding;

	AttackListener attackListener;
	DamageEmitter damageEmitter;
	
	void OnCollisionEnter(Collision collision){
		if(!exploding){
			explodable = true;
		}			
	}

	void Awake(){
		ShadowCaster.Attach(gameObject);
		// A trigger collider raises no OnCollisionEnter, so the bomb cannot explode on contact
		// until Update makes the collider solid after 0.2 seconds.
		collider.isTrigger = true;
		// GetComponent does not add a component, so the prefab itself must carry an AttackListener
		// or Update fails on first use.
		attackListener = gameObject.GetComponent<AttackListener> ();
		damageEmitter = gameObject.GetComponent<DamageEmitter> ();
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;

		if (attackListener.damage > 0 && !exploding) {
			explodable = true;
		}
		if(timer > 0.2f){
			collider.isTrigger = false;
		}
		if(explodable){
			explodable = false;
			exploding = true;
			ExplosionEffect.Raise(transform.position, false);
			Destroy(gameObject);
		}
	}
}
