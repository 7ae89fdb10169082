using UnityEngine;

/// <summary>
/// Dive action aimed at an ally below. It sets a starting velocity and a constant counter-force so
/// the vertical move covers direction.y over the period, while the horizontal drift moves away from
/// the target. Update ends it after the period, and OnDeactivate stops the body.
/// </summary>
public class JetRiccoleAimAction : MonoBehaviour {

	AudioClip dashClip;
	ViewParameter viewParameter;
	float timer;
	float period = 0.5f;
	Vector3 force;
	Vector3 origin;
	public Vector3 direction;
	
	Decision Condition = Decision.RequestOccupy;
	
	void Awake(){
		dashClip = Resources.Load<AudioClip>("General/Charactors/Enemies/Poms/res/PomDash");
		viewParameter = ViewParameter.Attach(gameObject);
	}
	
	void OnActivate(){
		timer = 0f;
		viewParameter.view = "Attack";

		SoundSingleton.Play(dashClip, transform.position);

		origin = transform.position + direction;
		var offset = direction;
		offset.y = 0f;
		// The horizontal part is reversed and capped at length 1: an offset of (2, 0, 0) gives a
		// velocity of (-2, 0, 0) over the 0.5-second period.
		var velocity = -Vector3.ClampMagnitude(offset, 1f) / period; 
		velocity.y = 2f * direction.y / period;
		rigidbody.velocity = velocity;
		
		// For direction.y = -1 the start is -4 and the acceleration is +8. After 0.5 seconds the
		// vertical speed is 0 and the body has dropped exactly 1 unit.
		force = new Vector3(0f, -2f * direction.y / period / period, 0f);
		timer = 0f;
		viewParameter.view = "Attack";
	}

	void Update(){
		if(timer > period)
			enabled = false;
		
		timer += Time.deltaTime;
	}

	void FixedUpdate(){
		if(enabled){
			// Subtracting gravity cancels it, so only the computed force shapes the vertical path.
			rigidbody.AddForce(force - Physics.gravity, ForceMode.Acceleration);
		}
	}

	void OnDeactivate(){
		// Zeroing velocity ends the dive without carrying leftover motion into the next action.
		rigidbody.velocity = Vector3.zero;
		viewParameter.view = null;
	}
	
}
