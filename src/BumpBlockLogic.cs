using UnityEngine;

public class BumpBlockLogic : MonoBehaviour
{
    private enum PushState
    {
        Stop,
        Front,
        Back,
        Right,
        Left
    }

    private PushState state;

    private IntVector3 origin = IntVector3.zero;

    private void Start()
    {
        origin = IntVector3.Round(transform.position);
        rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
        WorldSingleton.Lock(origin);

        Sleeper.Attach(gameObject);
    }

    private void FixedUpdate()
    {
        Vector3 vector = transform.position - (Vector3)origin;
        float d = vector.magnitude * 0.02f;
        switch (state)
        {
            case PushState.Stop:
                if (vector.magnitude > 0.05f)
                {
                    if (vector.z > vector.x)
                    {
                        if (vector.z > -vector.x && WorldSingleton.Lockable(origin + new IntVector3(0, 0, 1)))
                        {
                            state = PushState.Back;
                            transform.position = (Vector3)origin + new Vector3(0f, 0f, vector.z);
                            rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
                        }
                        else if (WorldSingleton.Lockable(origin - new IntVector3(1, 0, 0)))
                        {
                            state = PushState.Left;
                            transform.position = (Vector3)origin + new Vector3(vector.x, 0f, 0f);
                            rigidbody.constraints |= RigidbodyConstraints.FreezePositionZ;
                        }
                        else
                        {
                            rigidbody.AddForce(1.2f * ((Vector3)origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                        }
                    }
                    else if (vector.z > -vector.x && WorldSingleton.Lockable(origin + new IntVector3(1, 0, 0)))
                    {
                        state = PushState.Right;
                        transform.position = (Vector3)origin + new Vector3(vector.x, 0f, 0f);
                        rigidbody.constraints |= RigidbodyConstraints.FreezePositionZ;
                    }
                    else if (WorldSingleton.Lockable(origin - new IntVector3(0, 0, 1)))
                    {
                        state = PushState.Front;
                        transform.position = (Vector3)origin + new Vector3(0f, 0f, vector.z);
                        rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
                    }
                    else
                    {
                        rigidbody.AddForce(1.2f * ((Vector3)origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                    }
                }
                break;
            case PushState.Front:
                rigidbody.AddForce(d * ((Vector3)origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                if (vector.z > 0f)
                {
                    state = PushState.Stop;
                    transform.position = (Vector3)origin;
                    rigidbody.velocity = Vector3.zero;
                    rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionX;
                }
                break;
            case PushState.Back:
                rigidbody.AddForce(d * ((Vector3)origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                if (vector.z < 0f)
                {
                    state = PushState.Stop;
                    transform.position = (Vector3)origin;
                    rigidbody.velocity = Vector3.zero;
                    rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionX;
                }
                break;
            case PushState.Left:
                rigidbody.AddForce(d * ((Vector3)origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                if (vector.x > 0f)
                {
                    state = PushState.Stop;
                    transform.position = (Vector3)origin;
                    rigidbody.velocity = Vector3.zero;
                    rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionZ;
                }
                break;
            case PushState.Right:
                rigidbody.AddForce(d * ((Vector3)origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                if (vector.x < 0f)
                {
                    state = PushState.Stop;
                    transform.position = (Vector3)origin;
                    rigidbody.velocity = Vector3.zero;
                    rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionZ;
                }
                break;
        }
    }
}
