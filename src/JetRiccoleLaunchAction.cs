using UnityEngine;

/// <summary>
/// Hold-and-fire action. Activation freezes the body and shows "Launch". For 0.2 seconds
/// FixedUpdate cancels gravity so the enemy hangs in place. Deactivation spawns the fire prefab
/// with an impulse toward direction, which JetRiccoleLogic rewrites every frame while this action
/// is current.
/// </summary>
public class JetRiccoleLaunchAction : MonoBehaviour {
	
	ViewParameter viewParameter;
	float timer;
	float period = 0.2f;
	Vector3 force;
	Vector3 origin;
	public Vector3 direction;
	
	Decision Condition = Decision.RequestOccupy;
	
	void Awake(){
		viewParameter = ViewParameter.Attach(gameObject);
	}
	
	void OnActivate(){
		timer = 0f;
		viewParameter.view = "Launch";
		rigidbody.velocity = Vector3.zero;
	}
	
	void Update(){
		if(timer > period)
			enabled = false;
		
		timer += Time.deltaTime;
	}
	
	void FixedUpdate(){
		if(enabled){
			rigidbody.AddForce(-Physics.gravity , ForceMode.Acceleration);
		}
	}
	
	void OnDeactivate(){

		GameObject clone = (GameObject)Instantiate(Resources.Load("General/Charactors/Enemies/Riccoles/JetRiccole/RiccoleFire"));
		clone.transform.position = transform.position;
		// The impulse is capped at length 3, so the fallback (0, 0, -3) is used in full.
		clone.rigidbody.AddForce(Vector3.ClampMagnitude(direction, 3f), ForceMode.Impulse);

		viewParameter.view = null;
	}
	
}
