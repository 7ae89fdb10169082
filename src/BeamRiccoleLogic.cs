/*
 * Drives a beam-throwing enemy. Awake attaches its sensors and parameters, registers named actions
 * on a BasicActor and records the spawn position. Update chooses a new request only while no
 * action is running. An ally that is roughly level hands a flat target to the throw action and
 * requests "Charge". An ally above, or a body that has sunk below its spawn height, requests an
 * upward "Flow". The timer adds up idle time and resets whenever an action is running.
 */
using UnityEngine;

public class BeamRiccoleLogic : MonoBehaviour {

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
		var charging = actor.AddAction<EnemyWaitAction>("Charge");
		charging.period = 0.5f;
		charging.viewName = "Charge";
		actor.AddProAction<BeamRiccoleThrowAction>("Throw");
		actor.AddAction<EnemyFlowAction>("Flow");

		origin = transform.position;
		
	}
	
	// Update is called once per frame
	void Update () {

		// In water the listener's drag is used; otherwise drag is a fixed 10, which damps any
		// motion on land heavily.
		rigidbody.drag = waterListener.positive ? waterListener.drag : 10f;

		if(actor.current == null){
			if(listener.Positive){
				// Only a y component under 0.6 in size counts as level: a direction of (1, 0.3, 0)
				// passes, while (0, 0.8, 0.6) goes to the branch below.
				if(Mathf.Abs(listener.Direction.y) < 0.6f){
					directionParameter.direction = listener.Direction;
					// The y component is dropped, so the throw action always gets a target in the
					// horizontal plane.
					actor.GetAction<BeamRiccoleThrowAction>().target = new Vector3(listener.Direction.x, 0f, listener.Direction.z);
					actor.Request("Charge");
				}
				else if(listener.Direction.y > 0){
					var dir = director.GetDirection();
					directionParameter.direction = dir;
					var move = actor.GetAction<EnemyFlowAction> ();
					// dir is a struct copy, so the facing set just above keeps the director's
					// original y while the flow moves upward with y = 3.
					dir.y = 3f;
					move.direction = dir;
					actor.Request("Flow");
				}
			}
			else if(origin.y > transform.position.y){
				var dir = director.GetDirection();
				directionParameter.direction = dir;
				var move = actor.GetAction<EnemyFlowAction> ();
				dir.y = 3f;
				move.direction = dir;
				actor.Request("Flow");
			}
			timer += Time.deltaTime;
		}
		else
			timer = 0;
	}
}
