/*
 * Pins the flying pom in place. For a little over 0.2 s after activation it shows "Attack" and
 * pulls the body toward position, which SkyPomLogic sets to where the pom stood; deactivation
 * clears the view.
 */
using UnityEngine;

public class SkyPomMenaceAction : MonoBehaviour
{
    ViewParameter viewParameter;
    float timer;
    public Vector3 position;
    float maxSpeed = 5;
    Decision Condition = Decision.RequestOccupy;

	void Awake()
	{
        viewParameter = ViewParameter.Attach(gameObject);
    }

    void OnActivate()
    {
        timer = 0;
        viewParameter.view = "Attack";
    }

    void Update()
    {
        if (timer > 0.2f)
        {
            enabled = false;
        }
        timer += Time.deltaTime;
    }

    void FixedUpdate()
    {
        if (enabled)
            rigidbody.AddForce(1.2f * (position - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
    }

    void OnDeactivate()
    {
        viewParameter.view = null;
    }
}
