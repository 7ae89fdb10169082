/*
 * Keeps the attached water emitter's level half a unit above the object's current height, updating
 * it every frame.
 */
using UnityEngine;

public class FlowWaterLogic : MonoBehaviour
{
    private WaterEmitter emitter;

    private void Awake()
    {
        emitter = WaterEmitter.Attach(gameObject);
    }

    private void Update()
    {
        emitter.waterLevel = transform.position.y + 0.5f;
    }
}
