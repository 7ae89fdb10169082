/*
 * Handles a hit. Condition reports Occupy whenever the attack listener holds positive damage. On
 * activation it records the hit direction, subtracts the damage from life, plays a sound and
 * shakes the camera. The next FixedUpdate pushes the body away from the attack direction once, and
 * Update disables the component after about one second.
 */
using UnityEngine;
using System;

public class IoShadowDamageAction : MonoBehaviour
{
	private AudioClip damageClip;
	private AudioClip damageClip2;
	private LifeParameter lifeParameter;
	private ViewParameter viewParameter;
	private AttackListener attackListener;
	private float timer;
	private Vector3 attackDirection = Vector3.zero;

	private Decision Condition()
	{
		if (this.attackListener.damage > 0)
		{
			return Decision.Occupy;
		}
		else
		{
			return Decision.Idle;
		}
	}

	void Awake()
	{
		this.damageClip = Resources.Load<AudioClip>("General/Charactors/Bosses/IoShadow/res/IoShadowDamageSound");
		this.damageClip2 = Resources.Load<AudioClip>("General/Charactors/Bosses/IoShadow/res/IoShadowDamageSound2");
		this.lifeParameter = LifeParameter.Attach(this.gameObject);
		this.viewParameter = ViewParameter.Attach(this.gameObject);
		this.attackListener = AttackListener.Attach(this.gameObject);
	}

	void OnActivate()
	{
		// 攻撃方向の取得
		attackDirection = attackListener.direction;

		// エフェクトの再生
		viewParameter.view = "Damage";

		// ライフの減少
		lifeParameter.life -= attackListener.damage;

		// 効果音
		SoundSingleton.Play(this.damageClip, this.transform.position);

		// The second sound plays only when life lands on two fifths of maxLife, within float
		// tolerance. A hit that skips past that value does not play it.
		if (Mathf.Approximately(lifeParameter.life, lifeParameter.maxLife * 2f / 5f))
		{
			SoundSingleton.Play(this.damageClip2, this.transform.position);
		}

		// 画面の揺れ
        CameraShakeEffect.Raise(0.1f, 0.1f);

		// タイマーをスタートさせる
		this.timer = 0;
	}

	void Update()
	{
		if (timer > 1)
		{
			enabled = false;
		}
		this.timer += Time.deltaTime;
	}

	void FixedUpdate()
	{
		// attackDirection is cleared after the push, so the force is applied on only one physics
		// step per hit.
		if (attackDirection != Vector3.zero)
		{
			// The direction is normalised before scaling by -700, so the push strength does not
			// depend on the length of the stored direction.
			rigidbody.AddForce(Vector3.Normalize(attackDirection) * -700);
			attackDirection = Vector3.zero;
		}
	}

	void OnDeactivate()
	{
		viewParameter.view = null;
	}
}
