/*
 * Lunge toward the ally. For the first 0.3 s the boss shows the Menace view with particles and
 * runs at a 0.3 time scale. After that it restores the normal scale, hides the particles and adds
 * a 0.5 velocity change along the normalized Direction in every physics step.
 */
using UnityEngine;

public class NaoDiveAction : MonoBehaviour {
	Decision Condition = Decision.RequestOnce;
	AllyListener listener;
	ViewParameter viewParameter;
	ScaleParameter scaleParameter;
	float timer;
	GameObject particle;
	
	/// <summary>
	/// MENACE_TIME sets both the windup length and the slowed time scale used during it.
	/// </summary>
	const float MENACE_TIME = 0.3f;
	
	void Awake () {
		listener = AllyListener.Attach (gameObject);
		scaleParameter = ScaleParameter.Attach (gameObject);
		viewParameter = ViewParameter.Attach (gameObject);
		particle = transform.FindChild ("Particle System").gameObject;
		particle.SetActiveRecursively (false);
	}
	
	void OnActivate () {
		viewParameter.view = "Menace";
		particle.particleSystem.Stop ();
		particle.particleSystem.Clear ();
		particle.particleSystem.Play ();
		particle.SetActive (true);
		timer = 0.0f;
	}
	
	void Update () {
		if (timer < MENACE_TIME){
			scaleParameter.timeScale = MENACE_TIME;
		} else {
			scaleParameter.timeScale = 1.0f;
			particle.SetActive (false);
		}
		timer += Time.deltaTime;
	}
	
	void FixedUpdate () {
		if (timer > MENACE_TIME){
			rigidbody.AddForce (Vector3.Normalize (listener.Direction) * 0.5f, ForceMode.VelocityChange);
		}
	}
	
	void OnDeactivate () {
		viewParameter.view = null;
		// Restoring the scale here covers a deactivation during the windup.
		scaleParameter.timeScale = 1.0f;
	}
}
