/*
 * Sends the object around a horizontal circle that passes through its spawn point, one lap every
 * `period` seconds. Each physics step forces the rigidbody toward the moving point and faces it
 * along the way.
 */
using UnityEngine;

public class CircularDezoLogic : MonoBehaviour
{

	public float period = 2;
	public Vector3 center = Vector3.up;
	Vector3 origin = Vector3.zero;
	DirectionParameter directionParameter;

	float timer = 0;

	void Awake ()
	{
		ShadowCaster.Attach (gameObject, float.NaN);

		directionParameter = DirectionParameter.Attach (gameObject);
		origin = transform.position;
		// Dropping the vertical part keeps the circle flat.
		center.y = 0;
	}
	
	void FixedUpdate ()
	{
		// At timer 0 the rotation is identity, so the point equals origin. For example, with
		// center (1,0,0) and period 2, at timer 1 it reaches origin + (2,0,0), the far side of the
		// circle.
		Vector3 position = origin + center - Quaternion.AngleAxis (360 * timer / period, Vector3.up) * center;
		directionParameter.direction = position - transform.position;
		rigidbody.AddForce ((position - transform.position - rigidbody.velocity * Time.deltaTime) * 
			(1.2f / Time.deltaTime / Time.deltaTime),
			ForceMode.Acceleration);
		timer += Time.deltaTime;
	}
}
