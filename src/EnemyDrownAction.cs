/*
 * Kills the enemy as soon as the water listener is positive. OnActivate plays the death sound,
 * raises the death effect and destroys the object in the same call, without the die action's delay
 * or recoverer effect.
 */
using UnityEngine;

public class EnemyDrownAction : MonoBehaviour
{
	// 構成要素
	private AudioClip dieClip;
	private ViewParameter viewParameter;
	private WaterListener waterListener;


	// 内部パラメータ
	float timer;


	// 条件
	private Decision Condition()
	{
		if (waterListener.positive) return Decision.Occupy;

		return Decision.Idle;
	}


	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		dieClip = Resources.Load<AudioClip>("General/Charactors/Enemies/res/SE/EnemyDie");

		viewParameter = ViewParameter.Attach(gameObject);
		waterListener = WaterListener.Attach(gameObject);
	}


	/// <summary>
	/// 開始から一度だけ
	/// </summary>
	private void OnActivate()
	{
		// 時を戻す
		timer = 0;

		SoundSingleton.Play(dieClip, transform.position);
		EnemyDieEffect.Raise(transform.position);
		Destroy(gameObject);
	}
}
