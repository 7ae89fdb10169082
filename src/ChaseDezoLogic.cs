/*
 * While an ally is within 10 units, faces it and pushes toward it with a force of 10. The push
 * pauses once the velocity component toward the ally exceeds 1.2.
 */
using UnityEngine;

public class ChaseDezoLogic : MonoBehaviour
{
	AllyListener listener;
	DirectionParameter directionParameter;

	float maxSpeed = 1.2f;
	float maxForce = 10;

	void Awake ()
	{
		ShadowCaster.Attach (gameObject, float.NaN);

		directionParameter = DirectionParameter.Attach (gameObject);
		listener = AllyListener.Attach (gameObject);
		listener.radius = 10;
	}

	void FixedUpdate ()
	{
		if (listener.Positive) {
			directionParameter.direction = listener.Direction;
			// ClampMagnitude only shortens longer vectors, so the push weakens when the ally is
			// closer than one unit.
			Vector3 unitDirection = Vector3.ClampMagnitude (listener.Direction, 1);
			if (Vector3.Dot (rigidbody.velocity, unitDirection) <= maxSpeed)
				rigidbody.AddForce (unitDirection * maxForce);
		}
	}
}
