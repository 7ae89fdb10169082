/*
 * Runs Io's attack in two phases on one timer. For the first MENACE_TIME, it shows the menace
 * view, plays a particle burst and sets the time scale to 0.3. On the first frame after that, it
 * switches to the attack view, shows the barrier child with its attack emitter, turns off the
 * damage listener and plays an attack sound. While attacking, it drains stage life every frame,
 * grows and fades the barrier, and turns the emitter off half a second in. OnDeactivate sets the
 * ally state back to Free, re-enables the damage listener, hides the particles and barrier, and
 * resets the view and time scale.
 */
using UnityEngine;

public class IoAttackAction : MonoBehaviour
{
	// 定数
	private float MENACE_TIME = .25f;


	// 部品
	private AudioClip actionClip;
	private AudioClip attackClip1;
	private AudioClip attackClip2;
	private Decision Condition = Decision.RequestOnce;
	private AllyEmitter allyEmitter;
	private WaterListener waterListener;
	private DamageListener damageListener;
	private GameObject child;
	private AttackEmitter attackEmitter;
	private LifeParameter lifeParameter;
	private ViewParameter viewParameter;
	private ScaleParameter scaleParameter;
	private TextureCell cell;
	private float timer;
	private bool attackStarted;
	private GameObject particle;


	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		actionClip = Resources.Load<AudioClip>("General/Charactors/Players/Io/res/IoAction");
		attackClip1 = Resources.Load<AudioClip>("General/Charactors/Players/Io/res/IoAttackSound1");
		attackClip2 = Resources.Load<AudioClip>("General/Charactors/Players/Io/res/IoAttackSound2");


		// 子へのアクセス
		GameObject body = transform.FindChild("IoBody").gameObject;
		GameObject damage = transform.FindChild("IoDamage").gameObject;

		// コンポーネント取得
		allyEmitter = AllyEmitter.Attach(gameObject);
		waterListener = WaterListener.Attach(body);
		damageListener = DamageListener.Attach(damage);
		lifeParameter = LifeParameter.Attach(gameObject);
		viewParameter = ViewParameter.Attach(gameObject);
		scaleParameter = ScaleParameter.Attach(gameObject);

		// 表示を削除
		child = transform.FindChild("IoBarrierView").gameObject;
		// The barrier starts hidden and is shown only in the attack phase.
		child.SetActive(false);
		attackEmitter = AttackEmitter.Attach(child);

		cell = TextureCell.Attach(child);
		cell.verticalCount = 1;
		cell.horizontalCount = 1;

		particle = transform.FindChild("Particle System").gameObject;
		particle.SetActive(false);
	}


	/// <summary>
	/// 開始から一度だけ
	/// </summary>
	private void OnActivate()
	{
		particle.SetActive(true);
		// Stop and Clear before Play restart the particle system from empty on each activation.
		particle.particleSystem.Stop();
		particle.particleSystem.Clear();
		particle.particleSystem.Play();

		SoundSingleton.Play(actionClip);

		// 見た目変更
		viewParameter.view = "Menace";

		scaleParameter.timeScale = .3f;

		allyEmitter.state = AllyState.Charge;

		timer = 0;
	}


	/// <summary>
	/// 処理
	/// </summary>
	private void Update()
	{
		DebugSingleton.WriteBool("w", particle.activeSelf);

		if (timer > MENACE_TIME)
		{
			// attackStarted makes this block run once per activation. It is reset on every frame
			// while the timer is still under MENACE_TIME, as it is right after OnActivate sets the
			// timer to 0.
			if (!attackStarted)
			{
				// 見た目変更
				viewParameter.view = "Attack";

				particle.SetActive(false);

				allyEmitter.state = AllyState.Action;

				// 離散を削除
				damageListener.enabled = false;

				// 効果範囲を表示
				child.SetActive(true);
				attackEmitter.enabled = true;

				// 攻撃音
				if (UnityEngine.Random.Range(0, 3) == 0)
				{
					// Range(0, 3) over ints returns 0, 1 or 2, so this clip plays on about one
					// attack in three.
					SoundSingleton.Play(attackClip2);
				}
				else
				{
					SoundSingleton.Play(attackClip1);
				}

				// 見た目通常化
				scaleParameter.timeScale = 1;

				attackStarted = true;
			}

			// 水は体力減る
			if (waterListener.positive)
			{
				// Stage life drains per second: 0.05 in water and 0.1 out of it. One second of
				// attacking outside water costs 0.1.
				ProgressSingleton.StageData.Life -= .05f * Time.deltaTime;
			}
			else ProgressSingleton.StageData.Life -= .1f * Time.deltaTime;

			// t runs from 0 to 1 over the first second of the attack phase. Example: at t 0.5 the
			// color is mid-grey and the scale is 2.5 × 0.5^0.1 ≈ 2.33, so the barrier reaches most
			// of its size almost at once.
			float t = Mathf.Clamp01(timer - MENACE_TIME);

			cell.color = new Color(1 - t, 1 - t, 1 - t, 0);
			child.transform.localScale = Vector3.one * 2.5f * Mathf.Pow(t, 0.1f);
		}
		else
		{
			attackStarted = false;
		}

		// The emitter stops half a second into the attack, while the barrier keeps growing until t
		// reaches 1.
		if (timer - MENACE_TIME > .5)
		{
			attackEmitter.enabled = false;
		}

		timer += Time.deltaTime;
	}


	/// <summary>
	/// In water, the upward force is added only while the upward speed is at most 4, which caps how
	/// fast Io rises.
	/// </summary>
	private void FixedUpdate()
	{
		// 水に浮かぶ儀礼
		if (waterListener.positive && Vector3.Dot(rigidbody.velocity, Vector3.up) <= 4)
		{
			rigidbody.AddForce(50 * Vector3.up);
		}
	}


	/// <summary>
	/// 行動終了時に一度だけ
	/// </summary>
	private void OnDeactivate()
	{
		// 向いている方向を解除
		allyEmitter.state = AllyState.Free;

		// 離散を復活
		damageListener.enabled = true;

		particle.SetActive(false);
		
		// 効果範囲を消す
		child.SetActive(false);

		// 見た目解除
		viewParameter.view = null;

		scaleParameter.timeScale = 1;

		particle.particleSystem.Clear();
	}
}
