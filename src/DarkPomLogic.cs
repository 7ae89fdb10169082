/*
 * Builds a Dark Pom enemy: 0.25 contact damage, water, fall and attack sensors, 3 life, and a
 * BasicActor holding its named actions. Update picks a new request only while no action is
 * running. With an ally within 5 units, it either hops away or plays a menace wait after storing
 * the dash direction on its attack action. Otherwise, after 0.8 idle seconds, it takes a direction
 * from the Directer and requests the charge wait. The two wait actions reuse EnemyWaitAction, told
 * apart by their names and view names.
 */
using UnityEngine;

public class DarkPomLogic : MonoBehaviour
{

	AudioClip menaceClip;

	DamageEmitter damageEmitter;
	AttackListener attackListener;
	WaterListener waterListener;
	FallListener fallListener;
	AllyListener listener;

	LifeParameter lifeParameter;
	DirectionParameter directionParameter;
	Directer director;
	BasicActor actor;
	float timer;

	void Awake ()
	{
		menaceClip = Resources.Load<AudioClip> ("General/Charactors/Enemies/Poms/res/PomMenace");

		ShadowCaster.Attach (gameObject, float.NaN);
		damageEmitter = DamageEmitter.Attach (gameObject);
		damageEmitter.damage = 0.25f;

		attackListener = AttackListener.Attach (gameObject);
		waterListener = WaterListener.Attach (gameObject);
		fallListener = FallListener.Attach (gameObject);

		listener = AllyListener.Attach (gameObject);
		listener.radius = 5;

		directionParameter = DirectionParameter.Attach (gameObject);
		director = Directer.Attach (gameObject);

		lifeParameter = LifeParameter.Attach (gameObject);
		lifeParameter.maxLife = 3;
		lifeParameter.life = 3;

		actor = BasicActor.Attach (gameObject);
		actor.AddAction<EnemyDieAction> ("Die");
		actor.AddAction<EnemyDrownAction> ("Drown");
		actor.AddAction<EnemyDamageAction> ("Damage");
		actor.AddAction<EnemyJumpAction> ("Jump1");
		// This 0.2 period is only a default, because each menace request overwrites it with a
		// random 0.1 to 0.3.
		EnemyWaitAction enemyWaitAction = actor.AddAction<EnemyWaitAction> ("Menace");
		enemyWaitAction.period = 0.2f;
		enemyWaitAction.viewName = "Attack";
		actor.AddProAction<DarkPomAttackAction> ("Attack");
		enemyWaitAction = actor.AddAction<EnemyWaitAction> ("Charge2");
		enemyWaitAction.period = 0.5f;
		enemyWaitAction.viewName = "Charge";
		actor.AddProAction<EnemyJumpAction> ("Jump2");
		actor.AddAction<EnemyFallAction> ("Fall");
	}

	void Update ()
	{
		if (actor.current == null) {
			if (listener.Positive) {
				// A non-zero direction is required before the coin flip, so the away hop is only
				// chosen when there is an actual direction to jump against.
				if (listener.Direction.magnitude > 0 && Random.value < 0.5f) {
					directionParameter.direction = listener.Direction;
					EnemyJumpAction jumpAction = actor.GetAction<EnemyJumpAction> ("Jump1");
					jumpAction.height = 0.5f;
					// The hop target is one unit directly away from the ally.
					jumpAction.target = -Vector3.Normalize (listener.Direction) * 1;
					actor.Request ("Jump1");
				}
				else {
					directionParameter.direction = listener.Direction;
					Vector3 direction = listener.Direction;
					// The dash is stored flattened so the attack moves horizontally.
					direction.y = 0;
					SoundSingleton.Play (menaceClip, transform.position);
					actor.GetAction<EnemyWaitAction> ("Menace").period = Random.Range (0.1f, 0.3f);
					// The attack action is looked up by type, not by name, and receives the
					// direction before the menace starts.
					actor.GetAction<DarkPomAttackAction> ().direction = direction;
					actor.Request ("Menace");
				}
			}
			else if(timer>0.8f) {
				Vector3 direction = director.GetDirection ();
				directionParameter.direction = direction;
				// Jump2's height and target are set here, and the request that follows is for
				// "Charge2".
				EnemyJumpAction jumpAction = actor.GetAction<EnemyJumpAction> ("Jump2");
				jumpAction.height = 0.4f;
				jumpAction.target = direction * 1;
				actor.Request ("Charge2");
			}
			
			timer += Time.deltaTime;
		}
		else {
			timer = 0;
		}
	}
}
