/*
 * Makes a block alternate between a solid, visible phase and a hidden phase, with a flashing
 * warning phase between them. Awake turns the early and later flags into a BlinkType and sets the
 * starting collider and renderer. Update then steps a four-state cycle of Early, EarlyBlink, Later
 * and LaterBlink, using one timer that is reset at each change. Type Early is shown in the Early
 * phase, Later in the Later phase and Both in both, while a Dummy keeps no collider and only ever
 * flashes.
 */
using UnityEngine;

public class BlinkBlockLogic : MonoBehaviour
{
    public enum BlinkState
    {
        Early,
        EarlyBlink,
        Later,
        LaterBlink
    }

    public enum BlinkType
    {
        Early,
        Later,
        Both,
        Dummy
    }

    /// <summary>
    /// Starts at Early, the enum's first value, so every block begins the cycle in the Early phase.
    /// </summary>
    private BlinkState state;
    private float timer;

    private BlinkType type = BlinkType.Both;

    public float period = 3f;

    public float blinkPeriod = 2f;
    public bool early;
    public bool later;

    private void Awake()
    {
        // Both flags set gives Both, exactly one flag gives that type, and neither leaves Dummy.
        type = BlinkType.Dummy;
        if (early && later)
        {
            type = BlinkType.Both;
        }
        else
        {
            if (early)
            {
                type = BlinkType.Early;
            }
            if (later)
            {
                type = BlinkType.Later;
            }
        }
        switch (type)
        {
            case BlinkType.Later:
                gameObject.collider.enabled = false;
                gameObject.renderer.enabled = false;
                break;
            case BlinkType.Dummy:
                // With its collider destroyed, a Dummy has none left, which is why the blink
                // states skip the collider for it.
                Destroy(gameObject.collider);
                break;
            default:
                break;
        }
    }

    private void Update()
    {
        switch (state)
        {
            case BlinkState.Early:
                if (type == BlinkType.Dummy)
                {
                    gameObject.renderer.enabled = false;
                }
                else if (type == BlinkType.Later)
                {
                    gameObject.collider.enabled = false;
                    gameObject.renderer.enabled = false;
                }
                else
                {
                    gameObject.renderer.enabled = true;
                    gameObject.collider.enabled = true;
                }
                if (timer > period)
                {
                    state = BlinkState.EarlyBlink;
                    timer = 0f;
                    break;
                }
                break;
            case BlinkState.Later:
                if (type == BlinkType.Dummy)
                {
                    gameObject.renderer.enabled = false;
                }
                else if (type == BlinkType.Early)
                {
                    gameObject.collider.enabled = false;
                    gameObject.renderer.enabled = false;
                }
                else
                {
                    gameObject.renderer.enabled = true;
                    gameObject.collider.enabled = true;
                }
                if (timer > period)
                {
                    state = BlinkState.LaterBlink;
                    timer = 0f;
                }
                break;
            case BlinkState.EarlyBlink:
            case BlinkState.LaterBlink:
                if (type != BlinkType.Dummy)
                {
                    // Every non-Dummy type turns solid here, so a Later block is already solid
                    // while the Early phase flashes.
                    gameObject.collider.enabled = true;
                }
                // Flashes on a 0.4 s cycle: at timer 0.1 the remainder 0.1 hides it, and at 0.3 it
                // shows.
                gameObject.renderer.enabled = timer % 0.4f > 0.2f;
                if (timer > blinkPeriod)
                {
                    if (state == BlinkState.EarlyBlink)
                    {
                        state = BlinkState.Later;
                    }
                    else
                    {
                        state = BlinkState.Early;
                    }
                    timer = 0f;
                    break;
                }
                break;
        }
        // The timer advances after the switch and is compared with a strict greater-than, so each
        // phase runs just over its length (with the defaults, 3 s plus 2 s per half).
        timer += Time.deltaTime;
    }
}
