/*
 * A dummy block gets no collider. Update polls the flag under key and, on each change, hides the
 * renderer only when the flag turned true on a dummy.
 */
using UnityEngine;

public class DummyBlockLogic : MonoBehaviour
{

    public bool isDummy;

    public string key = "Lock1";

    private AttackListener attackListener;

    private bool prestate;

    private void Awake()
    {
        prestate = ProgressSingleton.SceneUserData.GetBool(key, false);
        collider.enabled = !isDummy;
        Sleeper.Attach(gameObject);
    }

    private void Update()
    {
        if (ProgressSingleton.SceneUserData.GetBool(key, false) != prestate)
        {
            prestate = !prestate;
            renderer.enabled = !(prestate && isDummy);
        }
    }
}
