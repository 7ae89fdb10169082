/*
 * Handles a hit on Io. Condition asks to take over when a positive damage amount is waiting and
 * the damaged flag is clear. OnActivate subtracts that damage from the shared stage life, plays
 * one of two sounds (the first one time in four), shakes the camera and shows the Damage view. The
 * next FixedUpdate gives the body a single push away from the hit. OnDeactivate clears the view
 * and sets the ally state back to Free.
 */
using UnityEngine;

public class IoDamageAction : MonoBehaviour
{
    AudioClip damageClip1;
    AudioClip damageClip2;
    DamagedParameter damagedParameter;
    DamageListener damageListener;
    AllyEmitter allyEmitter;
    ViewParameter viewParameter;
    /// <summary>
    /// Holds the hit direction from OnActivate until the next FixedUpdate; zero means no push is
    /// pending.
    /// </summary>
    Vector3 damageDirection = Vector3.zero;
    float timer;
    Decision Condition()
    {
        // A hit is taken only while damaged is false and the damage is above zero.
        if(!damagedParameter.damaged && damageListener.damage > 0)
        return Decision.Occupy;
        return Decision.Idle;
    }
    void Awake()
    {
        damageClip1 = Resources.Load<AudioClip>("General/Charactors/Players/Io/res/IoDamageSound1");
        damageClip2 = Resources.Load<AudioClip>("General/Charactors/Players/Io/res/IoDamageSound2");
        
        var damageObject = transform.FindChild("IoDamage").gameObject;

        damagedParameter = DamagedParameter.Attach(gameObject);
        damageListener = DamageListener.Attach(damageObject);
        allyEmitter = AllyEmitter.Attach(gameObject);
        viewParameter = ViewParameter.Attach(gameObject);
    }
    void OnActivate()
    {
        viewParameter.view = "Damage";
        damageDirection = damageListener.direction;
        ProgressSingleton.StageData.Life -= damageListener.damage;

        // 音と効果
        if(Random.Range(0, 4) == 0)
            SoundSingleton.Play(damageClip1);
        else
            SoundSingleton.Play(damageClip2);
        CameraShakeEffect.Raise(0.2f, 0.75f);

        allyEmitter.state = AllyState.Damaged;
        timer = 0;
    }

    void Update()
    {
        // The check runs before the frame time is added, so the component stays enabled for one
        // more frame after timer passes 1 second.
        if(timer > 1)
            enabled = false;

        timer += Time.deltaTime;
    }
    void OnDeactivate()
    {
        viewParameter.view = null;
        allyEmitter.state = AllyState.Free;
    }
    void FixedUpdate()
    {
        if(damageDirection != Vector3.zero)
        {
            // The force points opposite the listener's direction with size 100, whatever that
            // direction's length. Clearing it afterwards makes this a one-step push.
            rigidbody.AddForce(Vector3.Normalize(damageDirection) * -100);
            damageDirection = Vector3.zero;
        }
    }
}
