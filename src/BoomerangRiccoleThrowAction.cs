using UnityEngine;

/// <summary>
/// Throw action that shows the "Throw" view while active. On activation it spawns a boomerang
/// prefab at the enemy and pushes it toward target with an impulse of at most length 4.
/// </summary>
public class BoomerangRiccoleThrowAction : MonoBehaviour {
	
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

		GameObject clone = (GameObject)Instantiate(Resources.Load("General/Charactors/Enemies/Riccoles/BoomerangRiccole/RiccoleBoomerang"));

		clone.transform.position = transform.position;
		// The impulse is divided by the clone's mass. A target of length 10 is cut to length 4,
		// and shorter targets pass through unchanged.
		clone.rigidbody.AddForce(Vector3.ClampMagnitude(target, 4f), ForceMode.Impulse);

	}
	
	void OnDeactivate(){
		viewParameter.view = null;
	}
	
}
