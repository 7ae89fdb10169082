/*
 * Steers a floating copy along a slowly drifting looping path around the world origin, spanning ±8
 * on x and z and 1 to 3 on y. Awake attaches the listeners, hides the barrier child and randomises
 * each axis's speed and phase. Update shows the barrier only while the ally is close, destroys the
 * copy with an explosion on any damage, and advances the timer. FixedUpdate reads that timer to
 * compute the target point and force the rigidbody toward it.
 */
using UnityEngine;

public class BossCopyLogic : MonoBehaviour
{

	float speedX;
	float speedY;
	float speedZ;
	float phaseX;
	float phaseY;
	float phaseZ;

	float timer = 0;

	AllyListener allyListener;
	DirectionParameter directionParameter;
	AttackListener attackListener;
	GameObject child;

	// Use this for initialization
	void Awake ()
	{
		ShadowCaster.Attach (gameObject, float.NaN);

		allyListener = AllyListener.Attach (gameObject);
		allyListener.radius = 100;

		directionParameter = DirectionParameter.Attach (gameObject);

		attackListener = AttackListener.Attach (gameObject);

		child = transform.FindChild ("BossCopyBarrierView").gameObject;
		child.SetActiveRecursively (false);

		// Speeds differ slightly per axis (0.4 to 0.5 rad/s), so the three sine waves drift out of
		// step and the path never quite repeats.
		speedX = Random.Range (0.4f, 0.5f);
		speedY = Random.Range (0.4f, 0.5f);
		speedZ = Random.Range (0.4f, 0.5f);
	
		phaseX = Random.Range (0, Mathf.PI * 2);
		phaseY = Random.Range (0, Mathf.PI * 2);
		phaseZ = Random.Range (0, Mathf.PI * 2);

		// This is the FixedUpdate target at timer 0, so the copy starts on its path instead of
		// being yanked there.
		transform.position = new Vector3 (
			Mathf.Sin (phaseX) * 8, 
			Mathf.Sin (phaseY) + 2, 
			Mathf.Sin (phaseZ) * 8);
	}

	// Update is called once per frame
	void Update ()
	{
		directionParameter.direction = allyListener.Direction;

		// The barrier is switched off every frame and back on only while the ally is within 0.6
		// units, so it never stays lit after the ally leaves.
		child.SetActiveRecursively (false);
		if (allyListener.Direction.magnitude < 0.6f)
			child.SetActiveRecursively (true);
		if (attackListener.damage > 0.0f) {
			ExplosionEffect.Raise (transform.position, true, true);
			Destroy (gameObject);
		}

		timer += Time.deltaTime;
	}

	void FixedUpdate ()
	{
		Vector3 targetPosition = new Vector3 (
			Mathf.Sin (timer * speedX + phaseX) * 8, 
			Mathf.Sin (timer * speedY + phaseY) + 2, 
			Mathf.Sin (timer * speedZ + phaseZ) * 8);
		// The acceleration is 1.2·(gap − v·dt)/dt², giving a new velocity of 1.2·gap/dt − 0.2·v.
		// For example, at rest with a 0.1 gap and dt 0.02, the velocity becomes 6, covering 0.12
		// in one step.
		rigidbody.AddForce ((targetPosition - transform.position - rigidbody.velocity * Time.deltaTime) * 
			(1.2f / Time.deltaTime / Time.deltaTime),
			ForceMode.Acceleration);
	}
}
