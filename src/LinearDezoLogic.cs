using UnityEngine;

/// <summary>
/// Cycles the object through three string states run by Update. In Move it travels from its spawn
/// point to origin + direction. In Disappear it fades the child sprite out over 2.24 s, then
/// teleports back to the spawn point. In Appear it fades back in over 2.24 s and moves again.
/// FixedUpdate steers only in Move, and the facing spins the whole time.
/// </summary>
public class LinearDezoLogic : MonoBehaviour
{

	public float maxSpeed = 2;
	public Vector3 direction = Vector3.forward;
	
	Vector3 origin = Vector3.zero;
	const float initialAcceleration = 50;
	DirectionParameter directionParameter;
	TextureCell cell;
	float timer = 0;
	float fadeTimer = 0;

	string mState = "Move";

	void Awake ()
	{
		ShadowCaster.Attach (gameObject, float.NaN);
		directionParameter = DirectionParameter.Attach (gameObject);

		origin = transform.position;
	}

	void Start ()
	{
		// The sprite cell is taken from the first child in Start, and it is needed before the
		// first fade.
		cell = transform.GetChild (0).GetComponent<TextureCell> ();
	}

	void FixedUpdate ()
	{
		if (mState == "Move") {
			Vector3 velocity = origin + direction - transform.position;
			velocity.Normalize ();
			// The force is 50·(unit heading − velocity/maxSpeed), which is zero when moving
			// straight at the target at maxSpeed, so speed settles near 2.
			rigidbody.AddForce (initialAcceleration * (velocity - rigidbody.velocity / maxSpeed));
		}
	}

	void Update ()
	{
		// The facing turns at 15 rad/s, about 2.4 turns per second, whatever the motion.
		directionParameter.direction = new Vector3 (
			Mathf.Cos (timer * 15),
			0,
			Mathf.Sin (timer * 15));

		timer += Time.deltaTime;

		if (mState == "Move") {
			// Arrival must be within 0.01 of the end point before the fade starts.
			if (Vector3.Distance (origin + direction, transform.position) < 0.01f) {
				mState = "Disappear";
				fadeTimer = 0;
			}
		} else if (mState == "Disappear") {
			fadeTimer += Time.deltaTime;
			cell.color = new Color (1, 1, 1, 1 - Mathf.Clamp01 (fadeTimer / 2.24f));
			if (fadeTimer > 2.24f) {
				mState = "Appear";
				fadeTimer = 0;
				// Position and velocity are reset while fully transparent, so the jump back to the
				// spawn point is not seen.
				rigidbody.position = origin;
				rigidbody.velocity = Vector3.zero;
			}
		} else if (mState == "Appear") {
			fadeTimer += Time.deltaTime;
			cell.color = new Color (1, 1, 1, Mathf.Clamp01 (fadeTimer / 2.24f));
			if (fadeTimer > 2.24f) {
				mState = "Move";
				fadeTimer = 0;
			}
		}
	}

}
