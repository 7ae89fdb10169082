/*
 * Water pom's dash. Activation shows "Attack", plays the dash sound and adds a velocity kick along
 * the full direction, vertical part included. After a little over 0.8 s it disables itself, and
 * deactivation clears the view.
 */
using UnityEngine;

public class WaterPomAttackAction : MonoBehaviour
{
    AudioClip dashClip;
    ViewParameter viewParameter;
    WaterListener listener;
    float timer;
    public Vector3 direction;
    float maxSpeed = 5;
    Decision Condition = Decision.RequestOccupy;

	void Awake()
	{
        dashClip = Resources.Load<AudioClip>("General/Charactors/Enemies/Poms/res/PomDash");
        listener = WaterListener.Attach(gameObject);
        viewParameter = ViewParameter.Attach(gameObject);
    }

    void OnActivate()
    {
        timer = 0;
        viewParameter.view = "Attack";
        SoundSingleton.Play(dashClip, transform.position);
        // The direction is clamped to length 1 and scaled by 30, so a unit direction adds 30
        // units/s.
        direction = Vector3.ClampMagnitude(direction, 1) * 30;
        rigidbody.AddForce(direction, ForceMode.VelocityChange);
    }

    void Update()
    {
        if (timer > 0.8f)
        {
            enabled = false;
        }
        timer += Time.deltaTime;
    }

    void OnDeactivate()
    {
        viewParameter.view = null;
    }
}
