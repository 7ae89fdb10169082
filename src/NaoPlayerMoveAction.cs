/*
 * Nao's walking and swimming movement. velocity is set from outside before Move is requested.
 * FixedUpdate pushes along it while the speed in that direction is at most speed. Update picks the
 * Jump, Fall, Swim or Walk view from vertical speed and water contact.
 */
using UnityEngine;

public class NaoPlayerMoveAction : MonoBehaviour
{
    WaterListener waterListener;
    ViewParameter viewParameter;

    /// <summary>
    /// The 0.004 gap keeps speed between 1.3 and 1.304.
    /// </summary>
    const float minSpeed = 1.3f, maxSpeed = 1.3f + 0.004f, maxForce = 45;
    float speed = minSpeed;
    public Vector3 velocity = Vector3.zero;

    Decision Condition = Decision.RequestOnce;

    void Awake()
    {
        waterListener = WaterListener.Attach(gameObject);
        viewParameter = ViewParameter.Attach(gameObject);
    }
    void OnActivate()
    {
        viewParameter.view = "Move";
    }
    void Update()
    {
        if (rigidbody.velocity.y > 1.5f)
        {
            viewParameter.view = "Jump";
        }
        else if (rigidbody.velocity.y < -1.5f)
        {
            viewParameter.view = "Fall";
        }
        else if(waterListener.positive)
        {
			viewParameter.view = "Swim";
        }
        else
        {
            viewParameter.view = "Walk";
        }
    }
    void FixedUpdate()
    {
        if(enabled)
        {
            if(Vector3.Dot(rigidbody.velocity, velocity) <= speed)
                rigidbody.AddForce(velocity * maxForce);
            // Lerp clamps t, so moving against velocity gives minSpeed. Moving along it at a dot
            // product of 1 or more gives the capped speed+0.004.
            speed = Mathf.Lerp(minSpeed, Mathf.Min(maxSpeed, speed + 0.004f), Vector3.Dot(velocity, rigidbody.velocity));
        }
    }
    void OnDeactivate()
    {
        viewParameter.view = null;
        // Drag is reset to 0 when the action ends.
        rigidbody.drag = 0;
    }
}
