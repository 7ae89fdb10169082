/*
 * Moves a grid block one whole cell when it is pushed far enough along a free axis. Start rounds
 * the position to an origin cell and locks it in WorldSingleton. In FixedUpdate, Stop picks a
 * direction from the displacement, and the directional states spring the block back or, past 0.3
 * units, switch to Move. Move claims the next cell and moves origin there, and Interpolate slides
 * the body onto it. Each step the collider material is also set by whether the player is above the
 * block.
 */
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

    /// <summary>
    /// Starts in Stop with no direction, so nothing moves until the block is displaced.
    /// </summary>
    private PushState state = PushState.Stop;

    /// <summary>
    /// Used while the player is more than 0.5 units above the block; blockMaterial is used
    /// otherwise.
    /// </summary>
    private PhysicMaterial floorMaterial;
    private PhysicMaterial blockMaterial;

    /// <summary>
    /// This is the grid cell the block holds in WorldSingleton, moved by one whole cell in Move.
    /// </summary>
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
        Vector3 playerOffset = WorldSingleton.playerPosition - transform.position;
        // At exactly 0.5 neither this test nor the Stop tests pass, so the block gets
        // blockMaterial and stays frozen on both axes.
        if (playerOffset.y > 0.5f)
        {
            collider.material = floorMaterial;
        }
        else
        {
            collider.material = blockMaterial;
        }
        Vector3 movement = transform.position - origin;
        // This gain is five times a bump block's: 0.3 units off gives 0.03.
        float assist = movement.magnitude * 0.1f;
        switch (state)
        {
            case PushState.Interpolate:
                Vector3 toOrigin = origin - transform.position;
                // Snaps when closer than about 0.032 units, which is 0.001 squared distance.
                if (toOrigin.sqrMagnitude < 0.001f)
                {
                    transform.position = origin;
                    rigidbody.velocity = Vector3.zero;
                    state = PushState.Stop;
                }
                else
                {
                    // Moves at most SPEED * deltaTime per step; with a 0.02 s step that is 0.14
                    // units, so the remaining 0.7 of a cell takes five steps.
                    transform.position += Vector3.ClampMagnitude(toOrigin, SPEED * Time.deltaTime);
                }
                break;
            case PushState.Move:
                // Claims the target cell before releasing the old one, so the block holds a cell
                // at every moment; if the claim fails it snaps back and stays.
                if (WorldSingleton.Lock(origin + direction))
                {
                    WorldSingleton.Unlock(origin);
                    origin = origin + direction;
                    state = PushState.Interpolate;
                }
                else
                {
                    transform.position = origin;
                    rigidbody.velocity = Vector3.zero;
                    state = PushState.Stop;
                }
                break;
            case PushState.Stop:
                // An axis is unfrozen only when both neighbour cells on it are lockable and the
                // player is not on top. Because Stop re-evaluates this every step, the directional
                // states need not clear their constraints on the way back.
                if (WorldSingleton.Lockable(origin + new IntVector3(1, 0, 0))
                    && WorldSingleton.Lockable(origin + new IntVector3(-1, 0, 0))
                    && playerOffset.y < 0.5f)
                {
                    rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionX;
                }
                else
                {
                    rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
                }
                if (WorldSingleton.Lockable(origin + new IntVector3(0, 0, 1))
                    && WorldSingleton.Lockable(origin + new IntVector3(0, 0, -1))
                    && playerOffset.y < 0.5f)
                {
                    rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionZ;
                }
                else
                {
                    rigidbody.constraints |= RigidbodyConstraints.FreezePositionZ;
                }
                // Uses the same quarter split as the bump block: (0.3, 0.1) in x,z chooses Right
                // and (0.1, -0.3) Front, and a blocked cell falls through to the next branch or to
                // the push-back force.
                if (movement.magnitude > 0.05f)
                {
                    if (movement.z > movement.x)
                    {
                        if (movement.z > -movement.x && WorldSingleton.Lockable(origin + new IntVector3(0, 0, 1)))
                        {
                            state = PushState.Back;
                            transform.position = origin + new Vector3(0f, 0f, movement.z);
                            rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
                        }
                        else if (WorldSingleton.Lockable(origin - new IntVector3(1, 0, 0)))
                        {
                            state = PushState.Left;
                            transform.position = origin + new Vector3(movement.x, 0f, 0f);
                            rigidbody.constraints |= RigidbodyConstraints.FreezePositionZ;
                        }
                        else
                        {
                            // This is the acceleration that would cancel the predicted offset from
                            // the origin in one step, scaled by 1.2.
                            rigidbody.AddForce(1.2f * (origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                        }
                    }
                    else if (movement.z > -movement.x && WorldSingleton.Lockable(origin + new IntVector3(1, 0, 0)))
                    {
                        state = PushState.Right;
                        transform.position = origin + new Vector3(movement.x, 0f, 0f);
                        rigidbody.constraints |= RigidbodyConstraints.FreezePositionZ;
                    }
                    else if (WorldSingleton.Lockable(origin - new IntVector3(0, 0, 1)))
                    {
                        state = PushState.Front;
                        transform.position = origin + new Vector3(0f, 0f, movement.z);
                        rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
                    }
                    else
                    {
                        rigidbody.AddForce(1.2f * (origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                    }
                }
                break;
            case PushState.Front:
                rigidbody.AddForce(assist * (origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                // Crossing back past the origin returns to Stop; this test and the one below
                // cannot both hold, so only one transition fires per step.
                if (movement.z > 0f)
                {
                    state = PushState.Stop;
                    transform.position = origin;
                    rigidbody.velocity = Vector3.zero;
                }
                // Once pushed past 0.3 units, velocity is dropped and Move tries to take the next
                // cell in this direction on the following step.
                if (movement.z < -0.3f)
                {
                    direction = new IntVector3(0, 0, -1);
                    rigidbody.velocity = Vector3.zero;
                    state = PushState.Move;
                }
                break;
            case PushState.Back:
                rigidbody.AddForce(assist * (origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                if (movement.z < 0f)
                {
                    state = PushState.Stop;
                    transform.position = origin;
                    rigidbody.velocity = Vector3.zero;
                }
                if (movement.z > 0.3f)
                {
                    direction = new IntVector3(0, 0, 1);
                    rigidbody.velocity = Vector3.zero;
                    state = PushState.Move;
                }
                break;
            case PushState.Left:
                rigidbody.AddForce(assist * (origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                if (movement.x > 0f)
                {
                    state = PushState.Stop;
                    transform.position = origin;
                    rigidbody.velocity = Vector3.zero;
                }
                if (movement.x < -0.3f)
                {
                    direction = new IntVector3(-1, 0, 0);
                    rigidbody.velocity = Vector3.zero;
                    state = PushState.Move;
                }
                break;
            case PushState.Right:
                rigidbody.AddForce(assist * (origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                if (movement.x < 0f)
                {
                    state = PushState.Stop;
                    transform.position = origin;
                    rigidbody.velocity = Vector3.zero;
                }
                if (movement.x > 0.3f)
                {
                    direction = new IntVector3(1, 0, 0);
                    rigidbody.velocity = Vector3.zero;
                    state = PushState.Move;
                }
                break;
        }
    }
}
