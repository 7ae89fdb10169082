/*
 * Drives the basic Riccole. Awake attaches sensors, life and contact damage, and registers charge,
 * jump and throw actions. Update acts only while no action is running. If an ally is sensed, it
 * stores the ally direction as the throw target and requests "Charge2". Otherwise, after 0.8 s
 * idle, it sets up a "Jump1" hop along the Directer's direction and requests "Charge1". Both
 * charges are 0.5 s waits shown with the "Charge" view.
 */
using UnityEngine;
public class RiccoleLogic : MonoBehaviour {
	DamageEmitter damageEmitter;
	AttackListener attackListener;
	WaterListener waterListener;
	FallListener fallListener;
	AllyListener listener;
	LifeParameter lifeParameter;
	DirectionParameter directionParameter;
	Directer director;
	BasicActor actor;
	float timer=0f;

	void Awake() {
		ShadowCaster.Attach(gameObject);
		damageEmitter=DamageEmitter.Attach(gameObject);
		damageEmitter.damage=0.25f;
		attackListener=AttackListener.Attach(gameObject);
		waterListener=WaterListener.Attach(gameObject);
		fallListener=FallListener.Attach(gameObject);
		listener=AllyListener.Attach(gameObject);
		listener.radius=4f;
		directionParameter=DirectionParameter.Attach(gameObject);
		director=Directer.Attach(gameObject);
		lifeParameter=LifeParameter.Attach(gameObject);
		lifeParameter.life=1f;
		actor=BasicActor.Attach(gameObject);
		actor.AddAction<EnemyDieAction>("Die");
		actor.AddAction<EnemyDrownAction>("Drown");
		actor.AddAction<EnemyDamageAction>("Damage");
		EnemyWaitAction waitAction1=actor.AddAction<EnemyWaitAction>("Charge1");
		waitAction1.period=0.5f;
		waitAction1.viewName="Charge";
		EnemyJumpAction jumpAction1=actor.AddProAction<EnemyJumpAction>("Jump1");
		jumpAction1.height=1f;
		EnemyWaitAction waitAction=actor.AddAction<EnemyWaitAction>("Charge2");
		waitAction.period=0.5f;
		waitAction.viewName="Charge";
		EnemyJumpAction jumpAction=actor.AddProAction<EnemyJumpAction>("Jump2");
		jumpAction.height=1f;
		// Jump2's target stays at zero; Update only ever changes Jump1.
		jumpAction.target=Vector3.zero;
		actor.AddProAction<RiccoleThrowAction>("Throw");
		actor.AddAction<EnemyFallAction>("Fall");
	}

	void Update() {
		if(actor.current==null) {
			// A sensed ally takes priority over wandering and is checked every idle frame, without
			// waiting for the timer.
			if(listener.Positive) {
				directionParameter.direction=listener.Direction;
				// The fetched jump action is not changed on this path.
				EnemyJumpAction action=actor.GetAction<EnemyJumpAction>("Jump1");
				actor.GetAction<RiccoleThrowAction>().target=listener.Direction;
				actor.Request("Charge2");
			} else if(timer>0.8f) {
				Vector3 direction=director.GetDirection();
				directionParameter.direction=direction;
				EnemyJumpAction action=actor.GetAction<EnemyJumpAction>("Jump1");
				action.height=0.8f;
				// A wander hop covers 1.5 times the Directer direction at height 0.8. This
				// replaces the height of 1 set in Awake.
				action.target=direction*1.5f;
				actor.Request("Charge1");
			}
			// Only idle frames add time, and running any action resets it to zero.
			timer+=Time.deltaTime;
		} else timer=0f;
	}
}
