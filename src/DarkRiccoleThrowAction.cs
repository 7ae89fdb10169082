using UnityEngine;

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

		var period = target.magnitude * 0.05f;
		var dir = target / period;
		dir.y += Mathf.Abs(Physics.gravity.y) * period / 2f;
		dir = Vector3.ClampMagnitude(dir, 0.03f);
		
		GameObject clone = (GameObject)Instantiate(Resources.Load("General/Charactors/Enemies/Riccoles/DarkRiccole/DarkRiccoleBomb"));

		clone.transform.position = transform.position;
		clone.rigidbody.AddForce(dir, ForceMode.VelocityChange);

		rigidbody.AddForce(-dir * 20f, ForceMode.VelocityChange);
	}
	
	void OnDeactivate(){
		viewParameter.view = null;
	}
	
}
