using UnityEngine;

/// <summary>
/// Hammer throw action. It scatters the aim point randomly, computes an arcing velocity change
/// capped at 0.03, spawns the hammer prefab, and knocks the enemy back opposite the throw.
/// </summary>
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
		
		// The random point lies inside a unit circle mapped onto the xz plane, so the aim shifts
		// by up to 1 unit sideways and never vertically.
		var destination = target + new Vector3(randomDir.x, 0f, randomDir.y);
		
		// This uses 0.15 per unit of distance, three times the dark bomb's factor. For destination
		// (3, 0, 4), length 5, period is 0.75 and force is (4, 0, 5.33), before the y lift and the
		// 0.03 clamp.
		var period = destination.magnitude * 0.15f;
		var force = destination / period;
		force.y += Mathf.Abs(Physics.gravity.y) * period / 2f;
		force = Vector3.ClampMagnitude(force, 0.03f);
		
		GameObject clone = (GameObject)Instantiate(Resources.Load("General/Charactors/Enemies/Riccoles/HammerRiccole/RiccoleHammer"));
		
		clone.transform.position = transform.position;
		clone.rigidbody.AddForce(force, ForceMode.VelocityChange);
		
		// The recoil is 20 times the reversed throw, up to 0.6 in size.
		rigidbody.AddForce(-force * 20f, ForceMode.VelocityChange);
	}
	
	void OnDeactivate(){
		viewParameter.view = null;
	}
	
}
