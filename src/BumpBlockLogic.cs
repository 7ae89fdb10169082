/*
 * Lets a grid block be nudged toward a free neighbour cell and then springs it back to its own
 * cell. Start rounds the position to a grid origin, locks that cell in WorldSingleton and freezes
 * vertical movement. In Stop, FixedUpdate picks a push direction from the displacement and
 * confines the body to that axis. The directional states pull it back until it crosses the origin,
 * then snap it into place and free the axis. The neighbour cell is only tested with Lockable and
 * never locked, so the origin never changes.
 */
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
        Vector3 movement = transform.position - origin;
        // Spring strength grows with displacement: 0.5 units off gives 0.01, so the pull back is
        // gentle near the origin.
        float assist = movement.magnitude * 0.02f;
        switch (state)
        {
            case PushState.Stop:
                // Displacements up to 0.05 units are ignored, so small jitter does not choose a
                // direction.
                if (movement.magnitude > 0.05f)
                {
                    // The two diagonals split the x,z plane into quarters: (0.1, 0.3) is Back,
                    // (0.3, 0.1) Right, (-0.3, 0.1) Left and (0.1, -0.3) Front. If the chosen cell
                    // is not lockable, the test falls through to the next branch, and if none
                    // applies the block is pushed back.
                    if (movement.z > movement.x)
                    {
                        if (movement.z > -movement.x && WorldSingleton.Lockable(origin + new IntVector3(0, 0, 1)))
                        {
                            state = PushState.Back;
                            transform.position = origin + new Vector3(0f, 0f, movement.z);
                            // Freezing the other horizontal axis keeps the body on the push axis
                            // until it returns.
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
                            // This is the acceleration that would carry the body from its
                            // predicted next position to the origin in one step, scaled by 1.2.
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
                // Crossing back past the origin ends the bump: the block snaps to the grid, stops,
                // and the axis frozen on entry is freed.
                if (movement.z > 0f)
                {
                    state = PushState.Stop;
                    transform.position = origin;
                    rigidbody.velocity = Vector3.zero;
                    rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionX;
                }
                break;
            case PushState.Back:
                rigidbody.AddForce(assist * (origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                if (movement.z < 0f)
                {
                    state = PushState.Stop;
                    transform.position = origin;
                    rigidbody.velocity = Vector3.zero;
                    rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionX;
                }
                break;
            case PushState.Left:
                rigidbody.AddForce(assist * (origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                if (movement.x > 0f)
                {
                    state = PushState.Stop;
                    transform.position = origin;
                    rigidbody.velocity = Vector3.zero;
                    rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionZ;
                }
                break;
            case PushState.Right:
                rigidbody.AddForce(assist * (origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
                if (movement.x < 0f)
                {
                    state = PushState.Stop;
                    transform.position = origin;
                    rigidbody.velocity = Vector3.zero;
                    rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionZ;
                }
                break;
        }
    }
}
