/*
 * Sets the Fall view, and its Condition returns Once when the body's motion is more than 90%
 * vertical, whether rising or falling.
 */
using UnityEngine;
using System;

public class IoShadowFallAction : MonoBehaviour
{
	private ViewParameter viewParameter;
	private float timer;
	private float maxSpeed = 4;
	private float maxForce = 30;

	public Vector3 velocity = Vector3.zero;

	private Decision Condition()
	{
		if (Mathf.Abs(Vector3.Normalize(rigidbody.velocity).y) > 0.9f)
		{
			return Decision.Once;
		}
		return Decision.Idle;
	}

	void Awake()
	{
		this.viewParameter = ViewParameter.Attach(this.gameObject);
	}

	void OnActivate()
	{
		this.viewParameter.view = "Fall";
	}

	void FixedUpdate()
	{
        if (enabled)
		{
			// The dot product measures speed along the push direction, and force is added only
			// while that speed is at most maxSpeed. With the default zero velocity, no force
			// results.
			if (Vector3.Dot(rigidbody.velocity, velocity) <= maxSpeed)
			{
				rigidbody.AddForce(velocity * maxForce);
			}
		}
	}

	void OnDeactivate()
	{
		this.viewParameter.view = null;
	}
}
