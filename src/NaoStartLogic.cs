/*
 * Sets up a lighter player for the start scene: a shadow, camera focus, and only the move, fall
 * and stop actions on a BasicActor. Each frame, it publishes the player's position and object and
 * turns input into "Move" and "Attack" requests.
 */
using UnityEngine;

public class NaoStartLogic : MonoBehaviour {
    private BasicActor actor;
    private DirectionParameter directionParameter;
    
	void Awake() {
        ShadowCaster.Attach(gameObject, float.NaN);
        directionParameter = DirectionParameter.Attach(gameObject);
        CameraSingleton.Look(transform.position);
		CameraSingleton.Chase(gameObject);
        actor = BasicActor.Attach(gameObject);
		actor.AddAction<NaoPlayerMoveAction>("Move");
		actor.AddAction<NaoPlayerFallAction>("Fall");
		actor.AddAction<NaoPlayerStopAction>("Stop");
	}

	void Update () {
        WorldSingleton.playerPosition = transform.position;
        WorldSingleton.playerObject = gameObject;
        // The facing follows the input directly, with no smoothing.
        directionParameter.direction = InputSingleton.getDirection(InputSingleton.PLAYER_LAYER);
        if(InputSingleton.getDirected(InputSingleton.PLAYER_LAYER)) {
			actor.GetAction<NaoPlayerMoveAction>().velocity = InputSingleton.getDirection(InputSingleton.PLAYER_LAYER);
			actor.Request("Move");
		}
        if(InputSingleton.getActing(InputSingleton.PLAYER_LAYER)) {
            actor.Request("Attack");
		}
	}
}
