/*
 * Sets the Walk view and pushes the body along velocity. The caller sets maxSpeed, maxForce and
 * velocity before each request.
 */
using UnityEngine;

public class IoShadowWalkAction : MonoBehaviour
{
	private Decision Condition = Decision.RequestOnce;
	private float timer;
	private ViewParameter viewParameter;
	public float maxSpeed = 4;
	public float maxForce = 30;
	public Vector3 velocity = Vector3.zero;

	void Awake()
	{
		this.viewParameter = ViewParameter.Attach(this.gameObject);
	}

	void OnActivate()
	{
		this.viewParameter.view = "Walk";
	}

	void FixedUpdate()
	{
        if (enabled)
		{
			// Force is added only while speed along velocity is at most maxSpeed. A non-unit
			// velocity scales both the force and this speed measure.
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
