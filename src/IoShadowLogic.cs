/*
 * Drives the boss each frame. It keeps the body inside a cylinder around the origin, points the
 * direction parameter at the ally and picks an action to request from the actor. A single timer
 * carries the decision: damage sets it negative to start a retreat, and being close after more
 * than a second sets it slightly negative to attack. While the timer is negative, the boss
 * retreats or attacks. Otherwise it flees an acting or charging ally, backs off from a damaged
 * one, or jumps, warps or walks toward the ally.
 */
using UnityEngine;
using System;

public class IoShadowLogic : MonoBehaviour
{
	private DirectionParameter directionParameter;
	private AllyListener listener;
	private bool damaged;
	private float timer;
	private bool generated;
	private LifeParameter lifeParameter;
	private BasicActor actor;
	private Directer director;

	void Awake()
	{
		LightCaster.Attach(gameObject, 1f);
		this.listener = AllyListener.Attach(this.gameObject);
		this.listener.radius = 100;
		this.directionParameter = DirectionParameter.Attach(this.gameObject);

		this.lifeParameter = LifeParameter.Attach(this.gameObject);
		// Life starts at 8, and every threshold and speed scaling below is derived from it.
		this.lifeParameter.maxLife = 8;
		this.lifeParameter.life = lifeParameter.maxLife;

		this.director = Directer.Attach(this.gameObject);
		this.actor = BasicActor.Attach(this.gameObject);
		this.actor.AddAction<IoShadowDieAction>("Die");
		this.actor.AddAction<IoShadowDamageAction>("Damage");
		this.actor.AddAction<IoShadowWarpAction>("Warp");
		this.actor.AddAction<IoShadowAttackAction>("Attack");
		this.actor.AddAction<IoShadowJumpAction>("Jump");
		this.actor.AddAction<IoShadowFallAction>("Fall");
		this.actor.AddAction<IoShadowWalkAction>("Walk");
	}

	void Update()
	{
		var position = transform.position;
		// Resets to (0,1,0) when the body is below ground, above 16, or more than 16 units (256
		// squared) from the vertical axis.
		if ((position.y < 0) || (position.x * position.x + position.z * position.z > 256) || (position.y > 16))
		{
			transform.position = new Vector3(0, 1, 0);
		}

		this.directionParameter.direction = listener.Direction;
		if (actor.current == "Damage")
		{
			// Each frame in Damage sets timer to -0.5 minus 0.2 per lost life. For example, with
			// life 5 of 8 it becomes -1.1, so the retreat lasts about 1.1 s.
			timer = (lifeParameter.maxLife - lifeParameter.life) * -0.2f - 0.5f;
			damaged = true;
		}
		if ((!damaged) && (listener.State != AllyState.Damaged))
		{
			if ((listener.Direction.magnitude < 1.8f) && (timer > 1))
			{
				// Starts the attack window. With life 8 the timer becomes -0.5, and with life 2 it
				// becomes -0.2, so attacks get shorter windows as life drops.
				timer = -lifeParameter.life * 0.05f - 0.1f;
			}
		}
		if (timer < 0)
		{
			if (damaged)
			{
				this.actor.GetAction<IoShadowWalkAction>().velocity = -listener.Direction;
				this.actor.GetAction<IoShadowWalkAction>().maxSpeed = 2;
				this.actor.GetAction<IoShadowWalkAction>().maxForce = 30;
				this.actor.Request("Walk");
			}
			else
			{
				this.actor.Request("Attack");
			}
		}
		else
		{
			// damaged is cleared only once the timer is back at zero or above, so a retreat is not
			// cut short.
			damaged = false;
			var rand = UnityEngine.Random.Range(0f, 1f);

			if ((listener.State == AllyState.Action) || (listener.State == AllyState.Charge))
			{
				this.actor.GetAction<IoShadowWalkAction>().velocity = -listener.Direction;
				this.actor.GetAction<IoShadowWalkAction>().maxSpeed = 2 + (lifeParameter.maxLife - lifeParameter.life) * 0.5f;
				this.actor.GetAction<IoShadowWalkAction>().maxForce = 30 + (lifeParameter.maxLife - lifeParameter.life) * 5;
				this.actor.Request("Walk");
			}
			else if (listener.State == AllyState.Damaged)
			{
				this.actor.GetAction<IoShadowWalkAction>().velocity = -listener.Direction;
				this.actor.GetAction<IoShadowWalkAction>().maxSpeed = 2;
				this.actor.GetAction<IoShadowWalkAction>().maxForce = 30;
				this.actor.Request("Walk");
			}
			else
			{
				// With maxLife 8, this needs life at most 6 and the ally between 2 and 4 units
				// away. timer % 1 < 0.2 limits tries to the first fifth of each second.
				if ((lifeParameter.life <= lifeParameter.maxLife * 3 / 4) && (Mathf.Abs(listener.Direction.magnitude - 3) < 1) && (timer % 1 < 0.2f))
				{
					if (rand < 0.2f)
					{
						this.actor.GetAction<IoShadowJumpAction>().target = listener.Direction;
						this.actor.GetAction<IoShadowJumpAction>().height = 0.4f;
						this.actor.Request("Jump");
					}
					else
					{
						// 80% of jumps aim at 2.5 times the ally offset with height 2, landing
						// beyond the ally. The other 20% are short hops of height 0.4.
						this.actor.GetAction<IoShadowJumpAction>().target = listener.Direction * 2.5f;
						this.actor.GetAction<IoShadowJumpAction>().height = 2;
						this.actor.Request("Jump");
					}
				}
				else if ((lifeParameter.life <= lifeParameter.maxLife * 2 / 4) && (listener.Direction.magnitude < 2) && (timer % 1 < 0.2f))
				{
					if (rand < 0.2f)
					{
						// The warp lands 4 units along the director's direction from the ally's
						// position, at height 1. In the other 80% of tries, nothing is requested
						// this frame.
						var warpTarget = transform.position + listener.Direction + director.GetDirection() * 4;
						warpTarget.y = 1;
						this.actor.GetAction<IoShadowWarpAction>().target = warpTarget;
						this.actor.Request("Warp");
					}
				}
				else
				{
					// In the default chase, speed is 3.5 plus 0.5 per lost life, so 3.5 at full
					// life and 6.5 with life 2.
					this.actor.GetAction<IoShadowWalkAction>().maxSpeed = 3.5f + (lifeParameter.maxLife - lifeParameter.life) * 0.5f;
					this.actor.GetAction<IoShadowWalkAction>().maxForce = 30 + (lifeParameter.maxLife - lifeParameter.life) * 5;
					this.actor.GetAction<IoShadowWalkAction>().velocity = listener.Direction;
					this.actor.Request("Walk");
				}
			}
		}
		this.timer += Time.deltaTime;
	}
}
