/*
 * Idle action that sets the Stop view again every frame while active and clears it on
 * deactivation. Condition keeps the default Decision value.
 */
using UnityEngine;

public class IoStopAction : MonoBehaviour
{
    ViewParameter viewParameter;

    Decision Condition;

    void Awake()
    {
        viewParameter = ViewParameter.Attach(gameObject);
    }
    void OnActivate()
    {
        viewParameter.view = "Stop";
    }
    void Update()
    {
        viewParameter.view = "Stop";
    }
    void OnDeactivate()
    {
        viewParameter.view = null;
    }
}
