/*
 * Nao's attack. On activation a particle burst plays, the Menace view shows, the time scale drops
 * to 0.3 and the ally state becomes Charge. Once MENACE_TIME passes, a one-time switch shows
 * Attack, hides the particles, turns off the damage listener, shows the barrier child with its
 * emitter, plays a sound and restores the time scale. After that the barrier grows and darkens and
 * life drains, and the emitter stops half a second later. FixedUpdate keeps pushing the body
 * upward, harder in water, and OnDeactivate undoes the view, state, listener and child changes.
 */
using UnityEngine;

public class NaoPlayerAttackAction : MonoBehaviour
{
    AudioClip actionClip;
    AudioClip attackClip1;
    AudioClip attackClip2;

    public GameObject bullet;
    AllyEmitter allyEmitter;
    WaterListener waterListener;
    DamageListener damageListener;
    AttackEmitter attackEmitter;
    LifeParameter lifeParameter;
    ViewParameter viewParameter;
    ScaleParameter scaleParameter;
    DirectionParameter directionParameter;

    /// <summary>
    /// Length in seconds of the Menace phase before the attack starts.
    /// </summary>
    float MENACE_TIME = 0.1f;
    float timer;

    Decision Condition = Decision.RequestOnce;

    TextureCell cell;
    /// <summary>
    /// Makes the switch to Attack happen once per activation. It is reset on the first frames,
    /// while timer is still inside the Menace phase.
    /// </summary>
    bool attackStarted;

    GameObject child;
    GameObject particle;

    void Awake()
    {
        actionClip = Resources.Load<AudioClip>("General/Charactors/Players/Io/res/IoAction");
        attackClip1 = Resources.Load<AudioClip>("General/Charactors/Players/Nao/res/NaoAttackSound1");
        attackClip2 = Resources.Load<AudioClip>("General/Charactors/Players/Nao/res/NaoAttackSound2");

        bullet = Resources.Load<GameObject>("General/Charactors/Players/Nao/NaoBullet");

        var bodyObject = transform.FindChild("NaoBody").gameObject;
        var damageObject = transform.FindChild("NaoDamage").gameObject;

        allyEmitter = AllyEmitter.Attach(gameObject);
        waterListener = WaterListener.Attach(bodyObject);
        damageListener = DamageListener.Attach(damageObject);
        lifeParameter = LifeParameter.Attach(gameObject);
        viewParameter = ViewParameter.Attach(gameObject);
        scaleParameter = ScaleParameter.Attach(gameObject);
        directionParameter = DirectionParameter.Attach(gameObject);

        child = transform.FindChild("NaoBarrierView").gameObject;
        // The barrier view starts inactive and only appears once the attack starts.
        child.SetActiveRecursively(false);

        attackEmitter = AttackEmitter.Attach(child);
        cell = TextureCell.Attach(child);
        cell.verticalCount = 1;
        cell.horizontalCount = 1;

        particle = transform.FindChild("Particle System").gameObject;
        particle.SetActiveRecursively(false);
    }
    void OnActivate()
    {   
        particle.SetActiveRecursively(true);
        // Stop, Clear, then Play restarts the effect from empty on each activation.
        particle.particleSystem.Stop();
        particle.particleSystem.Clear();
        particle.particleSystem.Play();

        SoundSingleton.Play(actionClip);
        viewParameter.view = "Menace";
        scaleParameter.timeScale = 0.3f;
        allyEmitter.state = AllyState.Charge;
        timer = 0;
    }
    void Update()
    {
        if (timer > MENACE_TIME)
        {
            if(!attackStarted)
            {
                viewParameter.view = "Attack";
                particle.SetActiveRecursively(false);
                allyEmitter.state = AllyState.Action;
                // The damage listener stays off for the attack and is turned back on in
                // OnDeactivate.
                damageListener.enabled = false;
                child.SetActiveRecursively(true);
                 attackEmitter.enabled = true;

                // Random.Range with integers never returns 3, so attackClip2 plays one time in
                // three.
                if(Random.Range(0, 3) == 0)
                    SoundSingleton.Play(attackClip2);
                else
                    SoundSingleton.Play(attackClip1);

                scaleParameter.timeScale = 1;
                attackStarted = true;
            }

            // Life drains at 0.05 units per second during the attack, in or out of water.
            if (waterListener.positive)
                ProgressSingleton.StageData.Life -= 0.05f * Time.deltaTime;
            else
                ProgressSingleton.StageData.Life -= 0.05f * Time.deltaTime;

            // p rises from 0 to 1 over the first second of the attack, and the colour goes from
            // white to black. p^0.1 makes the barrier grow almost at once: about 0.63 of 2.5 at
            // p=0.01 and 0.93 at p=0.5.
            var p = Mathf.Clamp01(timer - MENACE_TIME);
            cell.color = new Color(1 - p, 1 - p, 1 - p, 0);
            child.transform.localScale = Vector3.one * 2.5f * Mathf.Pow(p, 0.1f);
        }
        else
        {
            attackStarted = false;
        }

        // The emitter is on for 0.5 s after the Menace phase ends.
        if(timer - MENACE_TIME > 0.5f)
            attackEmitter.enabled = false;

        timer += Time.deltaTime;
    }
    void FixedUpdate()
    {
        if (waterListener.positive)
        {
            // In water the upward push is 52 until rising speed passes 18. On land it is 11, up to
            // a rising speed of 1.
            if (Vector3.Dot(rigidbody.velocity, Vector3.up) <= 18f)
                rigidbody.AddForce(52f * Vector3.up);
        }
        else
        {
            if(Vector3.Dot(rigidbody.velocity, Vector3.up) <= 1f)
            rigidbody.AddForce(11f * Vector3.up);
        } 
    }
    void OnDeactivate()
    {
        allyEmitter.state = AllyState.Free;
        damageListener.enabled = true;
        particle.SetActiveRecursively(false);

        child.SetActiveRecursively(false);
        viewParameter.view = null;
        scaleParameter.timeScale = 1;
        particle.particleSystem.Clear();
    }
}
