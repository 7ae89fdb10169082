/*
 * Destroys the block and raises a disappear effect at its position on the first frame the attack
 * listener reports any positive damage.
 */
using UnityEngine;

public class BreakBlockLogic : MonoBehaviour
{

    private AttackListener listener;

    private void Awake ()
    {
        listener = AttackListener.Attach(gameObject);
        Sleeper.Attach(gameObject);
    }

    private void Update ()
    {
        if (listener.damage > 0f)
        {
            DisappearEffect.Raise(transform.position);
            Destroy(gameObject);
        }
    }

}
