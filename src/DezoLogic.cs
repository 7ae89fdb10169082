/*
 * Tethers the object to its spawn point with a horizontal pull of up to 20 toward it. Once in
 * Awake it broadcasts "FollowState" with "Move" to any listeners on the object or its children.
 */
using UnityEngine;

public class DezoLogic : MonoBehaviour
{
	Vector3 origin = Vector3.zero;
	string mState = "Move";

	// Use this for initialization
	void Awake ()
	{
		ShadowCaster.Attach (gameObject, float.NaN);

		origin = transform.position;
		gameObject.BroadcastMessage ("FollowState", mState, SendMessageOptions.DontRequireReceiver);
	}

	void FixedUpdate ()
	{
		Vector3 direction = origin - transform.position;
		direction.y = 0;
		// Normalising only beyond one unit makes the pull proportional to distance up close and
		// constant farther away.
		if(direction.magnitude > 1)
		{
			direction.Normalize();
		}
		rigidbody.AddForce (direction * 20);
	}

}
