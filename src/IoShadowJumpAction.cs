/*
 * Launches a ballistic jump toward target, a relative offset whose y is the rise, peaking height
 * above the start. OnActivate computes the flight time and sets the velocity once. Update disables
 * the component after that time.
 */
using UnityEngine;
using System;

public class IoShadowJumpAction : MonoBehaviour
{
	private ViewParameter viewParameter;
	private float period;
	private float timer;

	public float height;
	public Vector3 target = Vector3.zero;

	private Decision Condition = Decision.RequestOccupy;

	void Awake()
	{
		this.viewParameter = ViewParameter.Attach(gameObject);
	}

	void OnActivate()
	{
		this.viewParameter.view = "Jump";
		var rise = target.y;
		// target's y is cleared here and not restored, so a later activation treats the rise as
		// zero unless target is set again.
		target.y = 0;
		var distance = target.magnitude;
		var velocity = Vector3.Normalize(target);
		// period is the rise time sqrt(2h/g) plus the fall time sqrt(2(h-rise)/g). For example, g
		// 9.81, height 2 and rise 0 give about 1.28 s. height must be at least rise, or the square
		// root yields NaN.
		this.period = 1 / (Mathf.Sqrt(Physics.gravity.magnitude / 2) / (Mathf.Sqrt(height) + Mathf.Sqrt(height - rise)));
		velocity *= distance / this.period;
		velocity.y = Mathf.Sqrt(2 * Physics.gravity.magnitude * height);
		this.rigidbody.AddForce(velocity, ForceMode.VelocityChange);
		this.timer = 0;
	}

	void Update()
	{
		if (timer > period)
		{
			this.enabled = false;
		}
		this.timer += Time.deltaTime;
	}

	void OnDeactivate()
	{
		this.viewParameter.view = null;
	}
}
