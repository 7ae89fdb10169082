/*
 * Sets up a Yellow Wilda enemy in Awake. It attaches listeners, a life of 3, an ally listener
 * radius of 4, and a BasicActor holding die, damage, charge, launch and fall actions, with no
 * drown action. Every frame it copies the ally listener's direction into the direction parameter.
 * When no action is running, the listener is positive and more than half a second of idle time has
 * passed, it sets the launch direction, requests Launch and raises the charge effect.
 */
using UnityEngine;

public class YellowWildaLogic : MonoBehaviour
{
	// 構成要素
	private DamageEmitter damageEmitter; // 小ダメージ判定
	private AttackListener attackListener; // 衝撃判定
	private WaterListener waterListener; // 液体判定
	private FallListener fallListener;	// 奈落判定
	private AllyListener listener; // 接触判定
	private LifeParameter lifeParameter; // 体力保持
	private DirectionParameter directionParameter; // 方向保持
	private Directer director; // 見た目方向変更
	private BasicActor actor;


	// 変数
	private float timer;


	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		ShadowCaster.Attach(gameObject);

		attackListener = AttackListener.Attach(gameObject);

		damageEmitter = DamageEmitter.Attach(gameObject);

		waterListener = WaterListener.Attach(gameObject);
		fallListener = FallListener.Attach(gameObject);

		listener = AllyListener.Attach(gameObject);
		listener.radius = 4;

		directionParameter = DirectionParameter.Attach(gameObject);

		director = Directer.Attach(gameObject);

		lifeParameter = LifeParameter.Attach(gameObject);
		lifeParameter.life = 3;
		lifeParameter.life = 3;

		// アクションコンポーネント情報入力
		actor = BasicActor.Attach(gameObject);
		actor.AddAction<EnemyDieAction>("Die");
		actor.AddAction<EnemyDamageAction>("Damage");
		// The Charge wait is set to 0.2 s with the Charge view name; YellowWildaView has no column
		// of its own for that name.
		EnemyWaitAction waitAction = actor.AddAction<EnemyWaitAction>("Charge");
		waitAction.period = .2f;
		waitAction.viewName = "Charge";
		actor.AddAction<YellowWildaLaunchAction>("Launch");
		actor.AddAction<EnemyFallAction>("Fall");
	}


	/// <summary>
	/// 処理（キャラが複数の情報を処理する）
	/// </summary>
	private void Update()
	{
		// 方向を解除
		directionParameter.direction = listener.Direction;

		// timer grows only while the enemy is idle and resets to 0 whenever an action runs. A new
		// launch therefore waits more than half a second after the previous action ends.
		if (actor.current == null)
		{
			if (listener.Positive && timer > .5f)
			{
				// 方向を放射状に固定
				Vector3 d = listener.Direction;
				d.y = 0;

				// 発射
				actor.GetAction<YellowWildaLaunchAction>().direction = d;
				// Launch is requested directly here, with no Charge wait first.
				actor.Request("Launch");

				WildaChargeEffect.Raise(transform.position);
			}
			
			timer += Time.deltaTime;
		}
		else
		{
			timer = 0;
		}
	}
}
