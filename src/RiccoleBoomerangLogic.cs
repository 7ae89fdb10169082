/*
 * Boomerang projectile that is pulled toward allies with an inverse-square force. It is destroyed
 * on a collision after its first second, on any damage, or after 5 seconds.
 */
using UnityEngine;

public class RiccoleBoomerangLogic : MonoBehaviour {

	float timer = 0f;
	float explodeTimer = 0f;
	bool explodable;
	bool exploding;

	AllyListener allyListener;
	AttackListener attackListener;
	DamageEmitter damageEmitter;
	
	void OnCollisionEnter(Collision collision){
		if(timer > 1f){
			Destroy(gameObject);
		}			
	}

	void Awake(){
		ShadowCaster.Attach(gameObject);
		
		collider.isTrigger = true;
		
		allyListener = AllyListener.Attach(gameObject);
		// A radius of 100 lets the boomerang home in from almost any distance.
		allyListener.radius = 100f;
		attackListener = AttackListener.Attach(gameObject);
		damageEmitter = DamageEmitter.Attach(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;			
		if (attackListener.damage > 0) {
			Destroy(gameObject);
		}
		if(timer > 5f){
			Destroy(gameObject);
		}
	}

	void FixedUpdate(){
		var mag = allyListener.Direction.magnitude;
		
		// The direction is cut to unit length, divided by the squared distance and scaled by 100.
		// An ally 5 away gives a force of 4; one 2 away gives 25, which the next line caps at 10.
		var force = Vector3.ClampMagnitude(allyListener.Direction, 1f) / mag / mag * 100f;
		force = Vector3.ClampMagnitude(force, 10f);
		
		// At zero distance the division above gives no usable vector, so no force is applied.
		if(mag != 0)
			rigidbody.AddForce(force);
	}
}
