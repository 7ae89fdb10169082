/*
 * Hit reaction. Condition returns Occupy while the AttackListener reports damage above zero, and
 * Idle otherwise. OnActivate subtracts that damage from life, shows the Damage view, plays a sound
 * with a short camera shake and saves the attack direction. Update disables the component after
 * one second.
 */
using UnityEngine;

public class NaoDamageAction : MonoBehaviour {
	Vector3 attackDirection = Vector3.zero;
	AudioClip damageClip;
	LifeParameter lifeParameter;
	ViewParameter viewParameter;
	AttackListener attackListener;
	float timer;
	
	Decision Condition () {
		if (attackListener.damage > 0.0f) {
			return Decision.Occupy;
		} else {
			return Decision.Idle;
		}
	}
	
	void Awake () {
		damageClip = Resources.Load<AudioClip>("General/Charactors/res/DamageSound");
		lifeParameter = LifeParameter.Attach (gameObject);
		viewParameter = ViewParameter.Attach (gameObject);
		attackListener = AttackListener.Attach (gameObject);
	}
	
	void OnActivate () {
		attackDirection = attackListener.direction;
		viewParameter.view = "Damage";
		lifeParameter.life -= attackListener.damage;
		SoundSingleton.Play (damageClip, transform.position);
		CameraShakeEffect.Raise (0.1f, 0.1f);
		timer = 0.0f;
	}
	
	void Update () {
		if (timer > 1.0f) {
			enabled = false;
		}
		timer += Time.deltaTime;
	}

	void FixedUpdate () {
		if (attackDirection != Vector3.zero) {
			// The push has a magnitude of 700 and points opposite the saved attack direction.
			rigidbody.AddForce (Vector3.Normalize (attackDirection) * -700.0f);
			// Clearing the direction limits the push to a single physics step per activation.
			attackDirection = Vector3.zero;
		}
	}
	
	void OnDeactivate () {
		viewParameter.view = null;
	}	
}
