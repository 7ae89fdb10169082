/*
 * Sets up the black variant's components and decides when it attacks. Awake attaches sensors, sets
 * life and contact damage, and registers named actions on the actor. Update does not start a
 * charge while an action runs. When no action runs, an ally is sensed and more than 0.5 s of idle
 * time has passed, it requests "Charge". Before that request it writes the flattened ally
 * direction into the launch action, so the direction is stored before any later launch reads it.
 */
using UnityEngine;

public class BlackWildaLogic : MonoBehaviour {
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
		attackListener=AttackListener.Attach(gameObject);
		damageEmitter=DamageEmitter.Attach(gameObject);
		damageEmitter.damage=0.25f;
		waterListener=WaterListener.Attach(gameObject);
		fallListener=FallListener.Attach(gameObject);
		listener=AllyListener.Attach(gameObject);
		listener.radius=6f;
		directionParameter=DirectionParameter.Attach(gameObject);
		director=Directer.Attach(gameObject);
		lifeParameter=LifeParameter.Attach(gameObject);
		lifeParameter.life=1f;
		actor=BasicActor.Attach(gameObject);
		actor.AddAction<EnemyDieAction>("Die");
		actor.AddAction<EnemyDrownAction>("Drown");
		actor.AddAction<EnemyDamageAction>("Damage");
		// The charge is a 0.2 s wait shown with the "Charge" view.
		EnemyWaitAction waitAction=actor.AddAction<EnemyWaitAction>("Charge");
		waitAction.period=0.2f;
		waitAction.viewName="Charge";
		actor.AddProAction<BlackWildaLaunchAction>("Launch");
		actor.AddAction<EnemyFallAction>("Fall");
	}
	void Update() {
		directionParameter.direction=listener.Direction;
		if(actor.current==null) {
			if(listener.Positive && timer>0.5f) {
				Vector3 dir=listener.Direction;
				// Zeroing y keeps the shot level with the ground plane.
				dir.y=0;
				actor.GetAction<BlackWildaLaunchAction>().direction=dir;
				actor.Request("Charge");
				WildaChargeEffect.Raise(transform.position);
			}
			// Only idle frames add time, and any running action resets it. A new charge therefore
			// needs over 0.5 s of idleness after the last action ends.
			timer+=Time.deltaTime;
		} else timer=0f;
	}
}
