/*
 * Drives the ghost pom enemy. Awake attaches the shadow, damage, sensing, direction and life
 * components and registers named actions on a BasicActor. Update chooses a new action only while
 * the actor has no current action. If the ally listener is positive and the cooldown is below
 * zero, it faces the target, plays the menace sound, gives "Menace" a random length and passes a
 * flattened direction to the attack; otherwise, after more than 0.8 s idle, it aims the jump along
 * the director's direction and requests "Charge". The shadow is hidden when a menace starts and
 * shown again on every idle frame.
 */
using UnityEngine;

public class GhostPomLogic : MonoBehaviour
{
    AudioClip menaceClip;
    DamageEmitter damageEmitter;
    AttackListener attackListener;
    WaterListener waterListener;
    FallListener fallListener;
    AllyListener listener;
    LifeParameter lifeParameter;
    DirectionParameter directionParameter;
    ShadowCaster caster;
    Directer director;
    BasicActor actor;
    /// <summary>
    /// Counts idle seconds. It grows only while no action runs and is cleared on any frame with a
    /// current action, so the 0.8 s check measures unbroken idleness.
    /// </summary>
    float timer;
    /// <summary>
    /// Starts at 0, so the first idle frame cannot attack because the test is strictly below zero.
    /// It drops only on idle frames, so the 2 s set on attack counts idle time only.
    /// </summary>
    float cooldown;

	void Awake()
	{
        // サウンド
        menaceClip = Resources.Load<AudioClip>("General/Charactors/Enemies/Poms/res/PomMenace");
        // 影
        caster = ShadowCaster.Attach(gameObject);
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
        lifeParameter.maxLife = 1;
        lifeParameter.life = 1;

        // アクター
        actor = BasicActor.Attach(gameObject);
        // ダメージ
        actor.AddAction<EnemyDieAction>("Die");
        // 溺れ
        actor.AddAction<EnemyDrownAction>("Drown");
        // ダメ
        actor.AddAction<EnemyDamageAction>("Damage");
        // チャージ
        EnemyWaitAction waitAction = actor.AddAction<EnemyWaitAction>("Menace");
        waitAction.period = 1;
        waitAction.viewName = "Attack";
        // アタック
        actor.AddProAction<GhostPomAttackAction>("Attack");
        // チャージ
        waitAction = actor.AddAction<EnemyWaitAction>("Charge");
        waitAction.period = 0.5f;
        waitAction.viewName = "Charge";
        // ジャンプ
        actor.AddProAction<EnemyJumpAction>("Jump");
        // 落下
        actor.AddAction<EnemyFallAction>("Fall");
    }

    void Update()
    {
        if (actor.current == null)
        {
            caster.enabled = true;
            if (listener.Positive && cooldown < 0)
            {
                directionParameter.direction = listener.Direction;
                Vector3 direction = listener.Direction;
                direction.y = 0;
                SoundSingleton.Play(menaceClip, transform.position);
                // Overrides the period of 1 set in Awake, so each menace lasts a random 0.3 to 0.8
                // s.
                actor.GetAction<EnemyWaitAction>("Menace").period = Random.Range(0.3f, 0.8f);
                actor.GetAction<GhostPomAttackAction>().direction = direction;
                actor.Request("Menace");
                caster.enabled = false;
                cooldown = 2;
            }
            else if (timer > 0.8f)
            {
                Vector3 direction = director.GetDirection();
                directionParameter.direction = direction;
                EnemyJumpAction jumpAction = actor.GetAction<EnemyJumpAction>();
                jumpAction.height = 0.8f;
                // The target is 1.5 times the director's vector; a direction of (1, 0, 0) gives
                // (1.5, 0, 0).
                jumpAction.target = direction * 1.5f;
                actor.Request("Charge");
            }
            timer += Time.deltaTime;
            cooldown -= Time.deltaTime;
        }
        else
        {
            timer = 0;
        }
    }
}
