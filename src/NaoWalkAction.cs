/*
 * Walk action: shows the Walk view and adds velocity·maxForce each physics step while the body's
 * velocity dotted with velocity is at most maxSpeed. With the default zero velocity it adds no
 * force.
 */
using UnityEngine;

public class NaoWalkAction : MonoBehaviour {
	Decision Condition = Decision.RequestOnce;
	ViewParameter viewParameter;
	
	public Vector3 velocity = Vector3.zero;
	public float maxSpeed = 4.0f;
	public float maxForce = 30.0f;
	
	float timer;

	void Awake () {
		viewParameter = ViewParameter.Attach (gameObject);
	}
	
	void OnActivate () {
		viewParameter.view = "Walk";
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
