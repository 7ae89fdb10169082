using UnityEngine;

public class HammerRiccoleThrowAction : MonoBehaviour {
	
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
		
		// 란덤한 방향
		
		var randomDir = Random.insideUnitCircle;
		
		var dstn = target + new Vector3(randomDir.x, 0f, randomDir.y);
		
		var period = dstn.magnitude * 0.15f;
		var dir = dstn / period;
		dir.y += Mathf.Abs(Physics.gravity.y) * period / 2f;
		dir = Vector3.ClampMagnitude(dir, 0.03f);
		
		GameObject clone = (GameObject)Instantiate(Resources.Load("General/Charactors/Enemies/Riccoles/HammerRiccole/RiccoleHammer"));
		
		clone.transform.position = transform.position;
		clone.rigidbody.AddForce(dir, ForceMode.VelocityChange);
		
		rigidbody.AddForce(-dir * 20f, ForceMode.VelocityChange);
	}
	
	void OnDeactivate(){
		viewParameter.view = null;
	}
	
}
