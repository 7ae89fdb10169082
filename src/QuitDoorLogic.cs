/*
 * Door with no sound, overlay or progress call: once its listener is Positive, it removes the
 * player, moves the camera and raises a fade with an empty scene name.
 */
using UnityEngine;

public class QuitDoorLogic : MonoBehaviour
{
	PlayerListener listener;

	void Awake()
	{
		LightCaster.Attach(gameObject, 1.5f);
		listener = PlayerListener.Attach(gameObject);
		listener.radius = 0.6f;
		Sleeper.Attach(gameObject);
	}

	void Update()
	{
		if (listener.Positive)
		{
			Destroy(listener.playerObject);
			CameraSingleton.Visit(transform.position);
			FadeEndEffect.Raise(string.Empty, 1.0f, 1.0f);
		}
	}
}
