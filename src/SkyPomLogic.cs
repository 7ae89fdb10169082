/*
 * Drives the flying pom. Awake attaches the shared components, remembers the spawn position and
 * registers its actions, and Update runs only while no action is current. If the listener is
 * positive and its direction's y is below −0.5, it pins its current position in the menace, hands
 * the full direction to the attack and requests "Menace". Otherwise, once it is more than 1 unit
 * from spawn, it requests "Fly" back toward spawn with the director's direction added.
 */
using UnityEngine;

public class SkyPomLogic : MonoBehaviour
{
    DamageEmitter damageEmitter;
    AttackListener attackListener;
    WaterListener waterListener;
    FallListener fallListener;
    AllyListener listener;
    LifeParameter lifeParameter;
    DirectionParameter directionParameter;
    Directer director;
    BasicActor actor;
    float timer;
    Vector3 origin;

    void Awake()
    {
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
        listener.radius = 5;
        // 向き
        directionParameter = DirectionParameter.Attach(gameObject);
        // 指揮者
        director = Directer.Attach(gameObject);

        // ライフ
        lifeParameter = LifeParameter.Attach(gameObject);
        lifeParameter.maxLife = 1;
        lifeParameter.life = 1;

        // アクター
        actor = BasicActor.Attach(gameObject);
        // ダメージ
        actor.AddAction<EnemyDieAction>("Die");
        // ダメ
        actor.AddAction<EnemyDamageAction>("Damage");
        // 溺れ
        actor.AddAction<EnemyDrownAction>("Drown");
        // チャージ
        actor.AddAction<SkyPomMenaceAction>("Menace");
        // アタック
        actor.AddProAction<SkyPomAttackAction>("Attack");
        // 移動
        actor.AddAction<EnemyFlyAction>("Fly");
        // ホバー
        EnemyHoverAction hoverAction = actor.AddProAction<EnemyHoverAction>("Hover");
        hoverAction.period = 0.8f;

        origin = transform.position;
    }

    void Update()
    {
        if (actor.current == null)
        {
            if (listener.Positive)
            {
                // Only a target well below it counts; otherwise it falls through to the return
                // check.
                if (listener.Direction.y < -0.5f)
                {
                    directionParameter.direction = listener.Direction;
                    actor.GetAction<SkyPomMenaceAction>().position = transform.position;
                    actor.GetAction<SkyPomAttackAction>().direction = listener.Direction;
                    actor.Request("Menace");
                    // Returning here skips the return-flight check on this frame.
                    return;
                }
            }
            // Within 1 unit of spawn nothing is requested and the pom stays idle.
            if (Vector3.Distance(origin, transform.position) > 1)
            {
                // The offset home is clamped to length 1 before the director's vector is added; 3
                // units east of origin gives (−1, 0, 0) plus that vector.
                Vector3 direction = Vector3.ClampMagnitude(origin - transform.position, 1) + director.GetDirection();
                directionParameter.direction = direction;
                EnemyFlyAction flyAction = actor.GetAction<EnemyFlyAction>();
                flyAction.period = 1;
                flyAction.direction = direction;
                actor.Request("Fly");
            }
        }
    }
}
