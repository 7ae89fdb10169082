/*
 * Fires 20 pooled bullets toward the vertices of a shuffled, randomly rotated dodecahedron, then
 * redirects them. DoUpdate starts one BulletUpdate coroutine per bullet, each 0.03 s apart, and
 * disables the action after three seconds. Each bullet flies out, stops, pauses, and then either
 * heads toward the ally listener's point or resumes its original heading. OnDeactivate stops every
 * coroutine and hides the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class YellowWildaLaunchAction : MonoBehaviour
{
	// 定数
	private const int BULLET_COUNT = 20;


	// 外部パラメータ
	public Vector3 direction = Vector3.zero;


	// 構成要素
	private Decision Condition = Decision.RequestOccupy;
	private AllyListener listener;
	private ViewParameter viewParameter;
	private List<GameObject> bullets;
	private AudioClip clip;


	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		viewParameter = ViewParameter.Attach(gameObject);

		listener = AllyListener.Attach(gameObject);

		// 破片リスト
		bullets = new List<GameObject>(BULLET_COUNT);

		for (int i = 0; i < BULLET_COUNT; i++)
		{
			GameObject bullet = Instantiate(Resources.Load("General/Charactors/Enemies/Wildas/YellowWilda/YellowWildaBullet")) as GameObject;

			bullets.Add(bullet);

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
		// A dodecahedron has 20 vertices, matching BULLET_COUNT, so each bullet gets its own
		// vertex; shuffling varies the firing order.
		Vector3[] vertices = Utils.RegularPolyhedronVertices(RegularPolyhedron.Dodecahedron);
		Utils.Shuffle(vertices);
		Quaternion q = Utils.RandomRotation3D();

		for (int i = 0; i < BULLET_COUNT; i++)
		{
			StartCoroutine(BulletUpdate(bullets[i], q * vertices[i], .03f * i));
		}

		// Three seconds is longer than the 1.3 s each bullet needs to reach its final heading.
		yield return new WaitForSeconds(3);

		enabled = false;
	}


	/// <summary>
	/// 処理2
	/// </summary>
	private IEnumerator BulletUpdate(GameObject bullet, Vector3 velocity, float delay)
	{
		float timer = 0;

		// Example: bullet 5 waits 0.15 s and then flies for 1 - 0.15 = 0.85 s. Every bullet
		// therefore stops about one second after the launch began.
		yield return new WaitForSeconds(delay);
		
		timer = delay;

		bullet.SetActive(true);
		bullet.transform.position = transform.position;
		// The launch speed is twice the length of the rotated vertex vector.
		bullet.rigidbody.velocity = (velocity) * 2;

		SoundSingleton.Play(clip, transform.position);

		yield return new WaitForSeconds(1 - delay);

		bullet.rigidbody.velocity = Vector3.zero;

		yield return new WaitForSeconds(.3f);

		// After the 0.3 s pause, a positive listener sends the bullet toward the point
		// listener.Direction away from the enemy, with the speed clamped to 3.
		if (listener.Positive)
		{
			bullet.rigidbody.velocity = (
				Vector3.ClampMagnitude(listener.Direction + transform.position - bullet.transform.position, 1) * 3
			);
		}
		else
		{
			// With no ally detected, the bullet resumes on its vertex vector at half its launch
			// speed.
			bullet.rigidbody.velocity = velocity;
		}
	}


	// 行動終了時
	void OnDeactivate()
	{
		// 見た目解除
		viewParameter.view = null;

		// Stopping every coroutine cuts short any bullet still mid-sequence before it is hidden.
		StopAllCoroutines();

		for (int i = 0; i < BULLET_COUNT; i++)
		{
			bullets[i].SetActive(false);
		}
	}
}
