/*
 * Drives a boomerang-throwing enemy. Awake attaches its sensors and parameters and registers named
 * actions, including two charge-and-jump pairs, on a BasicActor. Update acts only while no action
 * is running. An ally in range sets the facing, passes the full ally direction to the throw action
 * and requests "Charge2". Otherwise, after more than 0.8 seconds idle, a hop toward the director's
 * direction is configured and "Charge1" is requested. The timer resets whenever an action is
 * running.
 */
using UnityEngine;

public class BoomerangRiccoleLogic : MonoBehaviour {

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
		actor.AddAction<EnemyDrownAction>("Drown");
		actor.AddAction<EnemyDamageAction>("Damage");
		var charge1 = actor.AddAction<EnemyWaitAction>("Charge1");
		charge1.period = 0.5f;
		charge1.viewName = "Charge";
		var jump1 = actor.AddProAction<EnemyJumpAction>("Jump1");
		jump1.height = 1f;
		var charge2 = actor.AddAction<EnemyWaitAction>("Charge2");
		charge2.period = 0.5f;
		charge2.viewName = "Charge";
		var jump2 = actor.AddProAction<EnemyJumpAction>("Jump2");
		jump2.height = 1f;
		// Jump2 keeps a zero target and is never reconfigured in Update, unlike Jump1.
		jump2.target = Vector3.zero;
		actor.AddProAction<BoomerangRiccoleThrowAction>("Throw");
		actor.AddAction<EnemyFallAction>("Fall");
	}

	// Update is called once per frame
	void Update () {
		
		if(actor.current == null){
			if(listener.Positive){
				directionParameter.direction = listener.Direction;
				var jump = actor.GetAction<EnemyJumpAction>("Jump1");
				actor.GetAction<BoomerangRiccoleThrowAction>().target = listener.Direction;
				actor.Request("Charge2");
			}
			
			else if(timer > 0.8f){
				var dir = director.GetDirection();
				directionParameter.direction = dir;
				var jump = actor.GetAction<EnemyJumpAction>("Jump1");
				// This overrides the height of 1 set in Awake. Each wander hop rises 0.8 and
				// targets 1.5 times the director's direction, so (1, 0, 0) becomes (1.5, 0, 0).
				jump.height = 0.8f;
				jump.target = dir * 1.5f;
				actor.Request("Charge1");
			}
			// Counts only while idle, so the 0.8-second wait restarts after every action.
			timer += Time.deltaTime;
		}
		else
			timer = 0;
	}
}
