/*
 * Drives a flying enemy that holds a home point. Awake attaches its sensors and parameters,
 * registers its actions and records the spawn position as home. With no action running, an ally
 * well below triggers "Aim" with the ally direction. Failing that, drifting more than 1 unit from
 * home triggers "Fly" back. While "Launch" runs, Update keeps the launch aim on the ally.
 */
using UnityEngine;

public class JetRiccoleLogic : MonoBehaviour {

	// Continuous
	DamageEmitter damageEmitter;
	AttackListener attackListener;
	WaterListener waterListener;
	FallListener fallListener;
	AllyListener listener;
	LifeParameter lifeParameter;
	DirectionParameter directionParameter;
	Directer director;

	// Toggle
	Vector3 origin;
	BasicActor actor;
	float timer;

	void Awake(){
		ShadowCaster.Attach(gameObject);
		damageEmitter = DamageEmitter.Attach(gameObject);
		damageEmitter.damage = 0.25f;
		
		attackListener = AttackListener.Attach(gameObject);
		waterListener = WaterListener.Attach(gameObject);
		fallListener = FallListener.Attach(gameObject);
		listener = AllyListener.Attach(gameObject);
		listener.radius = 4f;
		
		directionParameter = DirectionParameter.Attach(gameObject);
		director = Directer.Attach(gameObject);
		
		lifeParameter = LifeParameter.Attach(gameObject);
		lifeParameter.life = 1f;
		
		actor = BasicActor.Attach(gameObject);
		actor.AddAction<EnemyDieAction>("Die");
		actor.AddAction<EnemyDamageAction>("Damage");
		actor.AddAction<EnemyDrownAction>("Drown");
		actor.AddAction<JetRiccoleAimAction>("Aim");
		actor.AddProAction<JetRiccoleLaunchAction>("Launch");
		actor.AddAction<EnemyFlyAction>("Fly");
		
		var idle = actor.AddProAction<EnemyHoverAction>("Hover");
		idle.period = 0.8f;

		origin = transform.position;
		
	}
	
	// Update is called once per frame
	void Update () {

		if(actor.current == null){
			// Only an ally whose direction has y below -0.5, meaning clearly beneath, starts the
			// dive.
			if(listener.Positive && listener.Direction.y < -0.5f){
				directionParameter.direction = listener.Direction;
				var aim = actor.GetAction<JetRiccoleAimAction>();
				aim.direction = listener.Direction;
				actor.Request("Aim");
			}
			else if(Vector3.Distance(origin, transform.position) > 1f){
				// The pull home is capped at length 1 before the director's direction is added.
				// For example, 3 units east of home with director (0, 0, 1) gives (-1, 0, 1).
				var dir = Vector3.ClampMagnitude(origin - transform.position, 1f) + director.GetDirection();
				directionParameter.direction = dir;
				var move = actor.GetAction<EnemyFlyAction> ();
				move.period = 1f;
				move.direction = dir;
				actor.Request("Fly");
			}
		}
		else if(actor.current == "Launch"){
			// The aim is refreshed every frame, so the shot uses the ally direction from the frame
			// on which Launch deactivates.
			actor.GetAction<JetRiccoleLaunchAction>().direction = listener.Direction;
			// A zero direction falls back to (0, 0, -3), so the fire still gets a non-zero
			// impulse.
			if(listener.Direction == Vector3.zero)
				actor.GetAction<JetRiccoleLaunchAction>().direction = Vector3.back * 3f;
		}
	}
}
