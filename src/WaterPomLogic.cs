/*
 * Drives the water pom, which behaves differently in and out of water. Awake attaches the shared
 * components and registers a water attack ("Menace" and "Attack"), a land attack ("Menace2" and
 * "Attack2"), a "Flow" swim, and charge and jump actions; it also stores the spawn position.
 * Update sets the drag every frame. While no action is current, in water it attacks a sensed
 * target in any direction or swims upward if it is below spawn height. Out of water it makes a
 * flattened land dash at a sensed target, or a director-aimed jump after more than 0.8 s idle.
 */
using UnityEngine;

public class WaterPomLogic : MonoBehaviour
{
    AudioClip menaceClip;
    DamageEmitter damageEmitter;
    AttackListener attackListener;
    WaterListener waterListener;
    FallListener fallListener;
    AllyListener listener;
    LifeParameter lifeParameter;
    DirectionParameter directionParameter;
    Directer director;
    BasicActor actor;
    Vector3 origin;
    float timer;

	void Awake()
	{
        // サウンド
        menaceClip = Resources.Load<AudioClip>("General/Charactors/Enemies/Poms/res/PomMenace");
        // 影
        ShadowCaster.Attach(gameObject);
        // ダメージエミッター
        damageEmitter = DamageEmitter.Attach(gameObject);
        damageEmitter.damage = 0.25f;
        // 攻撃リスナー
        attackListener = AttackListener.Attach(gameObject);
        // 水リスナー
        waterListener = WaterListener.Attach(gameObject);
        // 落下リスナー
        fallListener = FallListener.Attach(gameObject);
        // リスナー
        listener = AllyListener.Attach(gameObject);
        listener.radius = 4;
        // 向き
        directionParameter = DirectionParameter.Attach(gameObject);
        // 指揮者
        director = Directer.Attach(gameObject);

        // ライフ
        lifeParameter = LifeParameter.Attach(gameObject);
        lifeParameter.life = 1;

        // アクター
        actor = BasicActor.Attach(gameObject);
        // ダメージ
        actor.AddAction<EnemyDieAction>("Die");
        // ダメージ
        actor.AddAction<EnemyDamageAction>("Damage");
        // チャージ
        EnemyWaitAction waitAction = actor.AddAction<EnemyWaitAction>("Menace");
        waitAction.period = 1;
        waitAction.viewName = "Attack";
        // アタック
        actor.AddProAction<WaterPomAttackAction>("Attack");
        // 移動
        actor.AddAction<EnemyFlowAction>("Flow");
        // チャージ
        waitAction = actor.AddAction<EnemyWaitAction>("Menace2");
        waitAction.period = 1;
        waitAction.viewName = "Attack";
        // アタック
        actor.AddProAction<PomAttackAction>("Attack2");
        // チャージ
        waitAction = actor.AddAction<EnemyWaitAction>("Charge");
        waitAction.period = 0.5f;
        waitAction.viewName = "Charge";
        // ジャンプ
        actor.AddProAction<EnemyJumpAction>("Jump");

        origin = transform.position;
    }

    void Update()
    {
        // Runs every frame, even during actions; outside water the drag is fixed at 10.
        rigidbody.drag = waterListener.positive ? waterListener.drag : 10;
        if (actor.current == null)
        {
            if (waterListener.positive)
            {
                if (listener.Positive)
                {
                    directionParameter.direction = listener.Direction;
                    // This direction is not flattened, so in water the dash can go up or down.
                    Vector3 direction = listener.Direction;
                    SoundSingleton.Play(menaceClip, transform.position);
                    actor.GetAction<EnemyWaitAction>("Menace").period = Random.Range(0.3f, 0.8f);
                    actor.GetAction<WaterPomAttackAction>().direction = direction;
                    actor.Request("Menace");
                }
                else if(origin.y > transform.position.y)
                {
                    Vector3 direction = director.GetDirection();
                    directionParameter.direction = direction;
                    EnemyFlowAction flowAction = actor.GetAction<EnemyFlowAction>();
                    // The vertical part is forced to 3 so the swim always heads upward; a director
                    // direction of (1, 0, 0) becomes (1, 3, 0).
                    direction.y = 3;
                    flowAction.direction = direction;
                    actor.Request("Flow");
                }
            }
            else if(listener.Positive)
            {
                directionParameter.direction = listener.Direction;
                Vector3 direction = listener.Direction;
                direction.y = 0;
                SoundSingleton.Play(menaceClip, transform.position);
                actor.GetAction<EnemyWaitAction>("Menace2").period = Random.Range(0.3f, 0.5f);
                // PomAttackAction was registered as "Attack2", so this aims the land dash.
                actor.GetAction<PomAttackAction>().direction = direction;
                actor.Request("Menace2");
            }
            else if (timer > 0.8f)
            {
                Vector3 direction = director.GetDirection();
                directionParameter.direction = direction;
                EnemyJumpAction jumpAction = actor.GetAction<EnemyJumpAction>();
                jumpAction.height = 0.8f;
                jumpAction.target = direction * 1.5f;
                actor.Request("Charge");
            }

            // The idle timer also counts in water, so a pom leaving the water after more than 0.8
            // s idle may jump at once.
            timer += Time.deltaTime;
        }
        else
        {
            timer = 0;
        }
    }
}
