using UnityEngine;

public class PushBlockLogic : MonoBehaviour
{
    private enum PushState
    {
        Move,
        Interpolate,
        Stop,
        Front,
        Back,
        Right,
        Left
    }

    private const float SPEED = 7f;

    private PushState state = PushState.Stop;

    private PhysicMaterial floorMaterial;
    private PhysicMaterial blockMaterial;

    private IntVector3 origin;

    private IntVector3 direction;

    private void Awake()
    {
        floorMaterial = Resources.Load<PhysicMaterial>("General/Blocks/res/BlockPhysicsMaterial");
        blockMaterial = Resources.Load<PhysicMaterial>("General/Blocks/res/UnslidableBlockPhysicsMaterial");
    }

    private void Start()
    {
        origin = IntVector3.Round(transform.position);
        rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
        WorldSingleton.Lock(origin);
    }

    private void FixedUpdate()
    {
        Vector3 playerPosition = WorldSingleton.playerPosition - transform.position;
        if (playerPosition.y > 0.5f)
        {
            collider.material = floorMaterial;
        }
        else
        {
            collider.material = blockMaterial;
        }
        Vector3 vector = transform.position - (Vector3)origin;
        float d = vector.magnitude * 0.1f;
        switch (state)
        {
            case PushState.Interpolate:
                Vector3 vector2 = (Vector3)origin - transform.position;
                if (vector2.sqrMagnitude < 0.001f)
                {
                    transform.position = (Vector3)origin;
                    rigidbody.velocity = Vector3.zero;
                    state = PushState.Stop;
                }
                else
                {
                    transform.position += Vector3.ClampMagnitude(vector2, 7f * Time.deltaTime);
                }
                break;
            case PushState.Move:
                if (WorldSingleton.Lock(origin + direction))
                {
                    WorldSingleton.Unlock(origin);
                    origin = origin + direction;
                    state = PushState.Interpolate;
                }
                else
                {
                    transform.position = (Vector3)origin;
                    rigidbody.velocity = Vector3.zero;
                    state = PushState.Stop;
                }
                break;
            case PushState.Stop:
                if (WorldSingleton.Lockable(origin + new IntVector3(1, 0, 0))
                    && WorldSingleton.Lockable(origin + new IntVector3(-1, 0, 0))
                    && playerPosition.y < 0.5f)
                {
                    rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionX;
                }
                else
                {
                    rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
                }
                if (WorldSingleton.Lockable(origin + new IntVector3(0, 0, 1))
                    && WorldSingleton.Lockable(origin + new IntVector3(0, 0, -1))
                    && playerPosition.y < 0.5f)
                {
                    rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionZ;
                }
                else
                {
                    rigidbody.constraints |= RigidbodyConstraints.FreezePositionZ;
                }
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
                }
                if (vector.z < -0.3f)
                {
                    direction = new IntVector3(0, 0, -1);
                    rigidbody.velocity = Vector3.zero;
                    state = PushState.Move;
                }
                break;
            case PushState.Back:
                rigidbody.AddForce(d * ((Vector3)origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                if (vector.z < 0f)
                {
                    state = PushState.Stop;
                    transform.position = (Vector3)origin;
                    rigidbody.velocity = Vector3.zero;
                }
                if (vector.z > 0.3f)
                {
                    direction = new IntVector3(0, 0, 1);
                    rigidbody.velocity = Vector3.zero;
                    state = PushState.Move;
                }
                break;
            case PushState.Left:
                rigidbody.AddForce(d * ((Vector3)origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                if (vector.x > 0f)
                {
                    state = PushState.Stop;
                    transform.position = (Vector3)origin;
                    rigidbody.velocity = Vector3.zero;
                }
                if (vector.x < -0.3f)
                {
                    direction = new IntVector3(-1, 0, 0);
                    rigidbody.velocity = Vector3.zero;
                    state = PushState.Move;
                }
                break;
            case PushState.Right:
                rigidbody.AddForce(d * ((Vector3)origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                if (vector.x < 0f)
                {
                    state = PushState.Stop;
                    transform.position = (Vector3)origin;
                    rigidbody.velocity = Vector3.zero;
                }
                if (vector.x > 0.3f)
                {
                    direction = new IntVector3(1, 0, 0);
                    rigidbody.velocity = Vector3.zero;
                    state = PushState.Move;
                }
                break;
        }
    }
}
