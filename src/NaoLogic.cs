/*
 * Sets up the Nao boss with a light caster, 7 life, an ally listener of radius 100 and a
 * BasicActor holding its named actions. Every frame it faces the ally and requests one of seven
 * attacks chosen by remaining life, so lower life switches to a higher-numbered attack. "Attack"
 * is bound to NaoWalkAction, while the requests made here only use Attack1 to Attack7.
 */
using UnityEngine;

public class NaoLogic : MonoBehaviour
{

	AllyListener listener;
	DirectionParameter directionParameter;
	LifeParameter lifeParameter;
	BasicActor actor;

	// Use this for initialization
	void Awake ()
	{
		LightCaster.Attach (gameObject, float.NaN);

		lifeParameter = LifeParameter.Attach (gameObject);
		lifeParameter.maxLife = 7;
		lifeParameter.life = 7;

		listener = AllyListener.Attach (gameObject);
		listener.radius = 100;

		lifeParameter = LifeParameter.Attach (gameObject);

		directionParameter = DirectionParameter.Attach (gameObject);

		actor = BasicActor.Attach (gameObject);
		actor.AddAction<NaoDieAction> ("Die");
		actor.AddAction<NaoDamageAction> ("Damage");
		actor.AddAction<IoShadowJumpAction> ("Jump");
		actor.AddAction<IoShadowWalkAction> ("Walk");
		actor.AddAction<NaoAttackAction1> ("Attack1");
		actor.AddAction<NaoAttackAction2> ("Attack2");
		actor.AddAction<NaoAttackAction3> ("Attack3");
		actor.AddAction<NaoAttackAction4> ("Attack4");
		actor.AddAction<NaoAttackAction5> ("Attack5");
		actor.AddAction<NaoAttackAction6> ("Attack6");
		actor.AddAction<NaoAttackAction7> ("Attack7");
		actor.AddAction<NaoFallAction> ("Fall");
		actor.AddAction<NaoWalkAction> ("Attack");
	}

	// Update is called once per frame
	void Update ()
	{
		directionParameter.direction = listener.Direction;

		// The thresholds sit halfway between whole numbers. Life 7 picks Attack1, 6 picks Attack2
		// and 4.2 picks Attack4, while 1 or anything lower, including 0, picks Attack7.
		if (lifeParameter.life < 1.5f)
			actor.Request ("Attack7");
		else if (lifeParameter.life < 2.5f)
			actor.Request ("Attack6");
		else if (lifeParameter.life < 3.5f)
			actor.Request ("Attack5");
		else if (lifeParameter.life < 4.5f)
			actor.Request ("Attack4");
		else if (lifeParameter.life < 5.5f)
			actor.Request ("Attack3");
		else if (lifeParameter.life < 6.5f)
			actor.Request ("Attack2");
		else
			actor.Request ("Attack1");

	}
}
