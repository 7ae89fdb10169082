using UnityEngine;

/// <summary>
/// Bomb throw action. It computes an arcing velocity change toward target, spawns the bomb prefab
/// with it, and knocks the enemy back opposite the throw.
/// </summary>
public class DarkRiccoleThrowAction : MonoBehaviour {
	
	public Vector3 target;
	ViewParameter viewParameter;
	float timer;
	
	Decision Condition = Decision.RequestOnce;
	
	void Awake(){
		viewParameter = ViewParameter.Attach(gameObject);
	}

	void OnActivate(){
		timer = 0f;
		viewParameter.view = "Throw";

		// The flight time grows with distance. For target (2, 0, 0), period is 0.1 and force is
		// (20, 0, 0). With gravity at -9.81, y gains 0.49 for the upward arc, and the clamp below
		// then cuts the length to 0.03.
		var period = target.magnitude * 0.05f;
		var force = target / period;
		force.y += Mathf.Abs(Physics.gravity.y) * period / 2f;
		force = Vector3.ClampMagnitude(force, 0.03f);
		
		GameObject clone = (GameObject)Instantiate(Resources.Load("General/Charactors/Enemies/Riccoles/DarkRiccole/DarkRiccoleBomb"));

		clone.transform.position = transform.position;
		clone.rigidbody.AddForce(force, ForceMode.VelocityChange);

		// The recoil is 20 times the throw in reverse, so a 0.03 throw pushes the enemy back by
		// 0.6.
		rigidbody.AddForce(-force * 20f, ForceMode.VelocityChange);
	}
	
	void OnDeactivate(){
		viewParameter.view = null;
	}
	
}
