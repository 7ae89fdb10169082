/*
 * Flies a damaging ball (0.5 per hit) at speed 10 along `direction`, weaving sideways with a
 * random amplitude of up to 5. Each frame it shows either a low-detail child or the full surface,
 * depending on distance to the ally.
 */
using UnityEngine;

public class NaoLightBallLogic : MonoBehaviour
{

	public Vector3 direction = Vector3.forward;
	GameObject lod;
	GameObject surface;

	AllyListener listener;
	DamageEmitter emitter;

	float amp;
	float timer;

	void Start ()
	{
		lod = transform.FindChild ("NaoLightBallLOD").gameObject;
		surface = transform.FindChild ("NaoLightBallSurface").gameObject;
		lod.SetActive (false);
		surface.SetActive (false);

		listener = AllyListener.Attach (gameObject);
		listener.radius = float.MaxValue;
		emitter = DamageEmitter.Attach (gameObject);
		emitter.damage = 0.5f;

		amp = Random.value * 5;
		// A random start time gives each ball a different weave phase.
		timer = Random.value;
	}

	void Update ()
	{
		// A squared length over 100 means the ally is more than 10 units away.
		if (listener.Direction.sqrMagnitude > 100) {
			lod.SetActive (true);
			surface.SetActive (false);
		}
		else {
			lod.SetActive (false);
			surface.SetActive (true);
		}

		timer += Time.deltaTime;
	}

	void FixedUpdate ()
	{
		rigidbody.velocity = direction * 10;
		// Sideways is `direction` turned 90° about the vertical axis, oscillating at 5 rad/s.
		rigidbody.velocity += Quaternion.AngleAxis (90, Vector3.up) * direction * Mathf.Sin (timer * 5) * amp;
	}
}
