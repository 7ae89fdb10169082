/*
 * A smaller player controller with only Move, Fall and Stop actions. Awake sets up the shadow,
 * facing, camera and actor. Update publishes the position and object to WorldSingleton, copies
 * input straight into facing without smoothing and turns input into Move requests. There is no
 * life, water or damage handling here.
 */
using UnityEngine;

public class IoStartLogic : MonoBehaviour
{
    BasicActor actor;
    DirectionParameter directionParameter;

    void Awake()
    {
        ShadowCaster.Attach(gameObject, float.NaN);

        directionParameter = DirectionParameter.Attach(gameObject);

        CameraSingleton.Look(transform.position);
        CameraSingleton.Chase(gameObject);

        actor = BasicActor.Attach(gameObject);
        actor.AddAction<IoMoveAction>("Move");
        actor.AddAction<IoFallAction>("Fall");
        actor.AddAction<IoStopAction>("Stop");
    }
    void Update()
    {
        WorldSingleton.playerPosition = transform.position;
        WorldSingleton.playerObject = gameObject;
        directionParameter.direction = InputSingleton.getDirection(InputSingleton.PLAYER_LAYER);

        if (InputSingleton.getDirected(InputSingleton.PLAYER_LAYER))
        {
            actor.GetAction<IoMoveAction>().velocity = InputSingleton.getDirection(InputSingleton.PLAYER_LAYER);
            actor.Request("Move");
        }

        if (InputSingleton.getActing(InputSingleton.PLAYER_LAYER))
            actor.Request("Attack");

    }
}
