/*
 * Drives the rock pom. Awake attaches the shared components, gives it 2 life and a listener radius
 * of 5, and registers its actions, with the charge under the name "Action". Update runs only while
 * no action is current. A positive ally listener triggers a random 0.3 to 0.5 s "Menace" and hands
 * a flattened direction to RockPomAction. Otherwise, after more than 0.8 s idle, it points the
 * jump along the director's direction and requests "Charge".
 */
using UnityEngine;

public class RockPomLogic : MonoBehaviour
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
        listener.radius = 5;
        // 向き
        directionParameter = DirectionParameter.Attach(gameObject);
        // 指揮者
        director = Directer.Attach(gameObject);

        // ライフ
        lifeParameter = LifeParameter.Attach(gameObject);
        lifeParameter.maxLife = 2;
        lifeParameter.life = 2;

        // アクター
        actor = BasicActor.Attach(gameObject);
        // ダメージ
        actor.AddAction<EnemyDieAction>("Die");
        // ダメ
        actor.AddAction<EnemyDamageAction>("Damage");
        // 溺れ
        actor.AddAction<EnemyDrownAction>("Drown");
        // チャージ
        EnemyWaitAction waitAction = actor.AddAction<EnemyWaitAction>("Menace");
        waitAction.period = 1;
        // "Attack" is the view shown during the menace, which RockPomView draws as column 3.
        waitAction.viewName = "Attack";
        // アタック
        actor.AddProAction<RockPomAction>("Action");
        // チャージ
        waitAction = actor.AddAction<EnemyWaitAction>("Charge");
        waitAction.period = 0.5f;
        waitAction.viewName = "Charge";
        // ジャンプ
        actor.AddProAction<EnemyJumpAction>("Jump");
        // 落下
        actor.AddAction<EnemyFallAction>("Fall");
        origin = transform.position;
    }

    void Update()
    {
        if (actor.current == null)
        {
            // There is no cooldown, so another menace can begin on the first idle frame after the
            // last action ends.
            if (listener.Positive)
            {
                directionParameter.direction = listener.Direction;
                Vector3 direction = listener.Direction;
                // Only the attack direction loses its vertical part; the facing keeps it.
                direction.y = 0;
                SoundSingleton.Play(menaceClip, transform.position);
                // Overrides the period of 1 from Awake on every menace.
                actor.GetAction<EnemyWaitAction>("Menace").period = Random.Range(0.3f, 0.5f);
                actor.GetAction<RockPomAction>().direction = direction;
                actor.Request("Menace");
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
            // Counts idle seconds. The else branch clears it whenever an action is current, so 0.8
            // s means unbroken idleness.
            timer += Time.deltaTime;
        }
        else
        {
            timer = 0;
        }
    }
}
