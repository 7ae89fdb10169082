/*
 * Handles an enemy's death. The action starts when the fall listener is positive or life is at
 * zero or below. Activation turns off the damage emitter and shows the die view. Once more than
 * half a second has passed, Update plays the death sound, raises the death and recoverer effects
 * and destroys the object.
 */
using UnityEngine;

public class EnemyDieAction : MonoBehaviour
{
	// 構成要素
	private AudioClip dieSound;
	private LifeParameter lifeParameter;
	private ViewParameter viewParameter;
	private FallListener fallListener;
	private DamageEmitter damageEmitter;

	
	// 内部パラメータ
	private float timer;


	// 条件
	private Decision Condition()
	{
		if (fallListener.Positive || lifeParameter.life <= 0) return Decision.Occupy;

		return Decision.Idle;
	}


	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		dieSound = Resources.Load<AudioClip>("General/Charactors/Enemies/res/SE/EnemyDie");

		lifeParameter = LifeParameter.Attach(gameObject);
		viewParameter = ViewParameter.Attach(gameObject);
		fallListener = FallListener.Attach(gameObject);
		damageEmitter = DamageEmitter.Attach(gameObject);
	}


	/// <summary>
	/// 開始から一度だけ
	/// </summary>
	private void OnActivate()
	{
		// 時を戻す
		timer = 0;

		// The emitter is switched off first, so it stays off during the half-second delay before
		// the object is destroyed.
		damageEmitter.enabled = false;

		// 見た目変更
		viewParameter.view = "Die";
	}


	private void Update()
	{
		if (timer > .5f)
		{
			SoundSingleton.Play(dieSound, transform.position);
			EnemyDieEffect.Raise(transform.position);
			// The recoverer gets 20% of max life; for example, a max life of 5 gives 1.
			RecovererEffect.Raise(transform.position, lifeParameter.maxLife * 0.2f);
			Destroy(gameObject);
		}
		timer += Time.deltaTime;
	}


	// 行動終了時に一度だけ
	private void OnDeactivate()
	{
		// 見た目解除
		viewParameter.view = null;
	}
}
