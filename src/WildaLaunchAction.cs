/*
 * Fires a spiral of 40 pooled bullets. Awake creates them as inactive children. OnActivate shows
 * the launch view and starts DoUpdate, which activates one bullet every 0.03 s at the enemy's
 * position with a velocity rotated around the up axis, then waits two seconds and disables the
 * action. OnDeactivate stops the coroutines and hides every bullet so the pool can be reused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WildaLaunchAction : MonoBehaviour
{
	// 外部パラメータ
	public Vector3 direction = Vector3.zero;

	// 構成要素
	private Decision Condition = Decision.RequestOccupy;
	private ViewParameter viewParameter;
	
	private const int BULLET_COUNT = 40;

	
	List<GameObject> bullets;

	private AudioClip clip;

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		viewParameter = ViewParameter.Attach(gameObject);

		// 破片リスト
		bullets = new List<GameObject>(BULLET_COUNT);

		for (int i = 0; i < BULLET_COUNT; i++)
		{
			GameObject bullet = Instantiate(Resources.Load("General/Charactors/Enemies/Wildas/Wilda/WildaBullet")) as GameObject;

			bullets.Add(bullet);

			// Parenting ties the pool to this enemy, so destroying the enemy also destroys its
			// bullets.
			bullet.transform.parent = transform;

			bullet.SetActive(false);
		}
		clip = Resources.Load<AudioClip>("General/Charactors/Enemies/Wildas/res/WildaLaunchSound");
	}


	// 行動開始時
	void OnActivate()
	{
		// 見た目変更
		viewParameter.view = "Launch";

		StartCoroutine(DoUpdate());
	}


	/// <summary>
	/// 処理
	/// </summary>
	private IEnumerator DoUpdate()
	{
		for(int i = 0; i < BULLET_COUNT; i++)
		{
			GameObject bullet = bullets[i];

			bullet.SetActive(true);
			bullet.transform.position = transform.position;
			// The angle step is 720/40 = 18 degrees, so the bullets sweep two full turns; bullet
			// 10 is rotated 180 degrees. The speed is the clamped direction times 2: at most 2,
			// and zero if the direction is zero.
			bullet.rigidbody.velocity = (
				Quaternion.AngleAxis((720.0f / BULLET_COUNT) * i, Vector3.up) *
				Vector3.ClampMagnitude(direction, 1) * 2
			);

			SoundSingleton.Play(clip, transform.position);

			yield return new WaitForSeconds(0.03f);
		}

		yield return new WaitForSeconds(2);

		// The action lasts about 40 × 0.03 = 1.2 s of firing plus the 2 s wait.
		enabled = false;
	}


	/// <summary>
	/// 処理2
	/// </summary>
	private IEnumerator BulletUpdate(GameObject bullet, Vector3 direction)
	{
		yield return 0;
	}


	// 行動終了時
	void OnDeactivate()
	{
		// 見た目解除
		viewParameter.view = null;

		StopAllCoroutines();

		for (int i = 0; i < BULLET_COUNT; i++)
		{
			bullets[i].SetActive(false);
		}
	}
}
