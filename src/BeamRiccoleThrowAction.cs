/*
 * Throw action run by the BasicActor. On activation it shows the "Throw" view, spawns a beam
 * prefab at the enemy and gives it a velocity change toward target, then plays the beam sound.
 * Update disables the action after half a second, and OnDeactivate clears the view.
 */
using UnityEngine;

public class BeamRiccoleThrowAction : MonoBehaviour {
	
	public Vector3 target;
	ViewParameter viewParameter;
	float timer;
	
	Decision Condition = Decision.RequestOccupy;
	
	AudioClip clip;
	
	void Awake(){
		viewParameter = ViewParameter.Attach(gameObject);
		clip = Resources.Load<AudioClip>("General/Charactors/Enemies/Riccoles/BeamRiccole/res/RiccoleBeamSound");
	}

	void OnActivate(){
		timer = 0f;
		viewParameter.view = "Throw";

		// Caps launch speed at 0.03: a target of (3, 0, 4), length 5, becomes (0.018, 0, 0.024).
		var force = Vector3.ClampMagnitude(target, 0.03f);
		
		GameObject clone = (GameObject)Instantiate(Resources.Load("General/Charactors/Enemies/Riccoles/BeamRiccole/RiccoleBeam"));
		
		clone.transform.position = transform.position;
		clone.rigidbody.AddForce(force, ForceMode.VelocityChange);

		SoundSingleton.Play(clip, transform.position);
	}
	
	void Update(){
		// The check runs before the increment, so the action turns off on the first frame after
		// timer has passed 0.5.
		if(timer > 0.5f)
			enabled = false;
		
		timer += Time.deltaTime;
	}
	
	void OnDeactivate(){
		viewParameter.view = null;
	}
	
}
