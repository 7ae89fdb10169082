/*
 * Makes a block drop once its ally listener (radius 1.1) reports Positive, then returns it to its
 * starting place. After the trigger it waits period seconds and releases only the Y freeze. After
 * a further lifetime seconds it refreezes, stops and moves back to origin, ready to trigger again.
 */
using UnityEngine;

public class FallBlockLogic : MonoBehaviour
{

    public bool fallable;

    private Vector3 origin;

    public float period = 1.5f;

    public float lifetime = 2f;

    private float timer;

    private AllyListener allyListener;

    private void Awake()
    {
        origin = transform.position;
        allyListener = AllyListener.Attach(gameObject);
        allyListener.radius = 1.1f;
        rigidbody.constraints |= RigidbodyConstraints.FreezePosition;
        Sleeper.Attach(gameObject);
    }

    private void Update()
    {
        if (fallable)
        {
            // With the defaults, falling starts 1.5 s after the trigger and the block resets at
            // 3.5 s.
            timer -= Time.deltaTime;
            if (timer < -lifetime)
            {
                rigidbody.constraints |= RigidbodyConstraints.FreezePosition;
                rigidbody.velocity = Vector3.zero;
                transform.position = origin;
                fallable = false;
            }
            else if (timer < 0f)
            {
                rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionY;
            }
        }
        else if (allyListener.Positive)
        {
            fallable = true;
            timer = period;
        }
    }
}
