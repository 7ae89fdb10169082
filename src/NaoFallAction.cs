/*
 * Condition returns Once when the velocity is mostly vertical, with |y| of the normalized velocity
 * above 0.9. While enabled, the action shows the Fall view and adds velocity·30 as force each
 * physics step, as long as the body's velocity dotted with velocity stays at or below 4.
 */
using UnityEngine;

public class NaoFallAction : MonoBehaviour {
	ViewParameter viewParameter;
	
	public Vector3 velocity = Vector3.zero;
	float timer;
	float maxSpeed = 4.0f;
	float maxForce = 30.0f;
	
	Decision Condition () {
		if (Mathf.Abs (Vector3.Normalize (rigidbody.velocity).y) > 0.9f) {
			return Decision.Once;
		} else {
			return Decision.Idle;
		}
	}
	
	void Awake () {
		viewParameter = ViewParameter.Attach (gameObject);
	}
	
	void OnActivate () {
		viewParameter.view = "Fall";
	}
	
	void FixedUpdate () {
		if (enabled) {
			if (Vector3.Dot (rigidbody.velocity, velocity) <= maxSpeed) {
				rigidbody.AddForce (velocity * maxForce);
			}
		}
	}
	
	void OnDeactivate () {
		viewParameter.view = null;
	}
}
