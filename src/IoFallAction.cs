/*
 * Io's airborne action. Condition reports Once whenever vertical speed is above 0.9 in either
 * direction. While the action is active, Update shows Jump when rising and Fall otherwise, and the
 * view is cleared on deactivation.
 */
using UnityEngine;

public class IoFallAction : MonoBehaviour
{
    ViewParameter viewParameter;

    Decision Condition()
    {
        if(Mathf.Abs(rigidbody.velocity.y) > 0.9f)
            return Decision.Once;
        return Decision.Idle;
    }
    void Awake()
    {
        viewParameter = ViewParameter.Attach(gameObject);
    }
    void OnActivate()
    {
        viewParameter.view = "Fall";
    }
    void Update()
    {
        // A vertical speed of exactly zero counts as falling.
        if (rigidbody.velocity.y > 0)
            viewParameter.view = "Jump";
        else
            viewParameter.view = "Fall";
    }
    void OnDeactivate()
    {
        viewParameter.view = null;
    }
}
