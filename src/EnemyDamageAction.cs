/*
 * Applies one hit to the enemy. Condition reports Occupy while the attack listener holds positive
 * damage. OnActivate subtracts that damage from life, shows the damage view, plays a sound, shakes
 * the camera and stores the hit direction. FixedUpdate then pushes the body once against that
 * direction. Update disables the component after a little more than one second, and OnDeactivate
 * clears the view.
 */
using UnityEngine;

public class EnemyDamageAction : MonoBehaviour
{
	// 構成要素
	private AudioClip damageClip;
	private LifeParameter lifeParameter;
	private AttackListener attackListener;
	private ViewParameter viewParameter;


	// 内部パラメータ
	private float timer;
	private Vector3 attackDirection = Vector3.zero;

	// 条件
	private Decision Condition()
	{
		// Zero or negative damage keeps this action idle, so only a real hit triggers it.
		if (attackListener.damage > 0) return Decision.Occupy;
		return Decision.Idle;
	}


	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		damageClip = Resources.Load<AudioClip>("General/Charactors/res/DamageSound");

		lifeParameter = LifeParameter.Attach(gameObject);
		attackListener = AttackListener.Attach(gameObject);
		viewParameter = ViewParameter.Attach(gameObject);
	}


	/// <summary>
	/// 開始から一度だけ
	/// </summary>
	private void OnActivate()
	{
		// The direction is stored because the push happens in FixedUpdate, on the next physics
		// step after activation.
		attackDirection = attackListener.direction;

		// 体力減少
		lifeParameter.life -= attackListener.damage;

		// 見た目変更
		viewParameter.view = "Damage";

		// 被ダボ音
		SoundSingleton.Play(damageClip, transform.position);

		// カメラ揺れる
		CameraShakeEffect.Raise(.1f, .1f);

		timer = 0;
	}


	/// <summary>
	/// 行動終了
	/// </summary>
	private void Update()
	{
		// The check comes before the delta time is added, so the action ends on the first frame
		// after more than one second has built up.
		if (timer > 1)
		{
			enabled = false;
		}
		timer += Time.deltaTime;
	}


	// 行動終了時に一度だけ
	private void OnDeactivate()
	{
		// 見た目解除
		viewParameter.view = null;
	}


	/// <summary>
	/// 処理
	/// </summary>
	private void FixedUpdate()
	{
		if (enabled && attackDirection != Vector3.zero)
		{
			// Example: a stored direction of (0,0,2) normalizes to (0,0,1) and gives a force of
			// (0,0,-270). Zeroing the field afterwards limits this to one push per activation.
			rigidbody.AddForce(Vector3.Normalize(attackDirection) * -270);
			attackDirection = Vector3.zero;
		}
	}
}
