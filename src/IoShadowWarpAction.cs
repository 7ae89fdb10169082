/*
 * Teleports the body to target on activation and raises a warp effect at the old spot. It then
 * disables itself after half a second.
 */
using UnityEngine;

public class IoShadowWarpAction : MonoBehaviour
{
	private ViewParameter viewParameter;
	private float timer;
	private float period = 0.5f;

	public Vector3 target = Vector3.zero;
	private Decision Condition = Decision.RequestOccupy;

	void Awake()
	{
		this.viewParameter = ViewParameter.Attach(gameObject);
	}

	void OnActivate()
	{
		this.viewParameter.view = "Attack";
		WarpEffect.Raise(this.transform.position);
		transform.position = target;
		// Velocity is zeroed so momentum from before the warp does not carry over to the new spot.
		gameObject.rigidbody.velocity = Vector3.zero;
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
