/*
 * Rock pom's charge. Activation shows "Attack", adds a velocity kick of fixed speed, turns off the
 * attack listener and starts the child particles. While enabled it tints the child view with a
 * cycling rainbow and shakes the camera on hits, and it disables itself after just over 0.4 s.
 * Deactivation undoes each of these.
 */
using UnityEngine;

public class RockPomAction : MonoBehaviour
{
    AudioClip dashClip;
    ViewParameter viewParameter;
    AttackListener listener;
    float timer;
    GameObject particle;
    TextureCell cell;
    public Vector3 direction;
    float maxSpeed = 5;
    Decision Condition = Decision.RequestOccupy;

    void Awake()
    {
        dashClip = Resources.Load<AudioClip>("General/Charactors/Enemies/Poms/res/PomDash");
        viewParameter = ViewParameter.Attach(gameObject);
        listener = AttackListener.Attach(gameObject);
        // Children named "Particle System" and "RockPomView" must exist; otherwise FindChild
        // returns null and the .gameObject access throws.
        particle = transform.FindChild("Particle System").gameObject;
        cell = TextureCell.Attach(transform.FindChild("RockPomView").gameObject);
    }

    Color GetRainbow()
    {
        // The hue loops every 0.36 s. At timer 0.1 the hue is 100, hi is 1 and f is about 0.667,
        // so q is about 0.333 and the colour is (0.333, 1, 0).
        float hue = (timer * 1000) % 360;
        float saturation = 1;
        float value = 1;

        int hi = Mathf.FloorToInt(hue / 60) % 6;
        float f = hue / 60 - hi;
        float v = value;
        float p = v * (1 - saturation);
        float q = v * (1 - f * saturation);
        float t = v * (1 - (1 - f) * saturation);

        switch (hi)
        {
            case 0: return new Color(v, t, p);
            case 1: return new Color(q, v, p);
            case 2: return new Color(p, v, t);
            case 3: return new Color(p, q, v);
            case 4: return new Color(t, p, v);
            case 5: return new Color(v, p, q);
            default: return Color.white;
        }
    }

    void OnActivate()
    {
        timer = 0;
        viewParameter.view = "Attack";
        SoundSingleton.Play(dashClip, transform.position);
        // Clamping then scaling by 9 caps the kick at 9 units/s whatever the distance.
        rigidbody.AddForce(Vector3.ClampMagnitude(direction, 1) * 9, ForceMode.VelocityChange);
        listener.enabled = false;

        particle.particleSystem.Play();
    }

    void OnCollisionEnter()
    {
        // Unity sends collision messages to disabled scripts too, so this check limits the shake
        // to the dash.
        if (enabled)
        {
            CameraShakeEffect.Raise(0.3f, 0.05f);
        }
    }

    void Update()
    {
        cell.color = GetRainbow();

        if (timer > 0.4f)
        {
            enabled = false;
        }
        timer += Time.deltaTime;
    }

    void FixedUpdate()
    {
    }

    void OnDeactivate()
    {
        viewParameter.view = null;
        listener.enabled = true;
        // Update stops recolouring once the script is disabled, so the tint is reset here.
        cell.color = Color.white;

        particle.particleSystem.Stop();
    }
}
