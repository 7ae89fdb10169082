/*
 * A swoop along direction over period seconds. Activation shows "Attack", plays the dash sound,
 * sets the starting velocity directly and stores a constant vertical acceleration, which
 * FixedUpdate applies while the script is enabled.
 */
using UnityEngine;

public class SkyPomAttackAction : MonoBehaviour
{
    AudioClip dashClip;
    ViewParameter viewParameter;
    float timer;
    public Vector3 direction;
    Vector3 force;
    float period = 1;
    Decision Condition = Decision.RequestOccupy;

	void Awake()
	{
        dashClip = Resources.Load<AudioClip>("General/Charactors/Enemies/Poms/res/PomDash");
        viewParameter = ViewParameter.Attach(gameObject);
    }

    void OnActivate()
    {
        timer = 0;
        viewParameter.view = "Attack";
        SoundSingleton.Play(dashClip, transform.position);
        Vector3 velocity = direction;
        velocity.y = 0;
        // Horizontal speed is twice the horizontal offset per period, vertical speed is 4·y/T and
        // acceleration is −8·y/T². The height therefore reaches y at T/2 and returns to the start
        // at T, other forces aside. With T = 1 and (1, −1, 0) this gives velocity (2, −4, 0),
        // acceleration (0, 8, 0) and heights −1 then 0.
        Vector3 v0 = velocity / period * 2;
        v0.y = 4 * direction.y / period;
        rigidbody.velocity = v0;
        force = new Vector3(0, -8 * direction.y / period/ period, 0);
    }

    void Update()
    {
        if (timer > period)
        {
            enabled = false;
        }
        timer += Time.deltaTime;
    }

    void FixedUpdate()
    {
        if (enabled)
            rigidbody.AddForce(force, ForceMode.Acceleration);
    }

    void OnDeactivate()
    {
        viewParameter.view = null;
    }
}
