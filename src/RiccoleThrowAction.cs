/*
 * Each activation throws one bomb along target, with recoil pushing the thrower back.
 */
using UnityEngine;

public class RiccoleThrowAction : MonoBehaviour {
	ViewParameter viewParameter;
	float timer;
	private Decision Condition=Decision.RequestOnce;
	
	public Vector3 target;
	void Awake() {
		viewParameter=ViewParameter.Attach(this.gameObject);
	}
	void OnActivate() {
		timer=0f;
		viewParameter.view="Throw";
		// Flight time is 0.15 s per unit of distance, so a target of length 4 gives 0.6 s. An
		// upward g*t/2 term adds the arc, then the force is clamped to length 0.03.
		float time=target.magnitude*0.15f;
		Vector3 force=target/time;
		force.y+=Mathf.Abs(Physics.gravity.y)*time/2;
		force=Vector3.ClampMagnitude(force,0.03f);
		GameObject bomb=(GameObject)Instantiate(Resources.Load("General/Charactors/Enemies/Riccoles/Riccole/RiccoleBomb"));
		bomb.transform.position=transform.position;
		bomb.rigidbody.AddForce(force,ForceMode.Impulse);
		// The thrower gets 20 times the bomb's impulse in the opposite direction.
		rigidbody.AddForce(-force*20,ForceMode.Impulse);
	}
	void OnDeactivate() {
		viewParameter.view=null;
	}
}
