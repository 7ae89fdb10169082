/*
 * Door that enters a stage. Setup matches the goal door. On a Positive listener, Update removes
 * the player, plays the door sound, passes stage and destination to ProgressSingleton.EnterStage,
 * shows the overlay and raises a smooth transition to destination.
 */
using UnityEngine;

public class StartExitDoorLogic : MonoBehaviour
{
	AudioClip doorClip;
	PlayerListener listener;
	public int entryId;
	public int stage;
	/// <summary>
	/// Default scene; the same value goes to both EnterStage and the transition, so the two stay in
	/// step.
	/// </summary>
	public string destination = "CentralScene";

	GUITextureEx tex;

	void Awake()
	{
		doorClip = Resources.Load<AudioClip>("General/Commons/Exit/res/DoorSound");
		LightCaster.Attach(gameObject, 1.5f);
		listener = PlayerListener.Attach(gameObject);
		listener.radius = 0.6f;
		tex = GUITextureEx.CreateGUITexture(gameObject, Resources.Load<Texture>("General/Commons/Exit/res/SavingTexture"), new Vector2(0.9f, 0.95f), 0.25f, new Rect(0, 0, 1, 1), 1.0f);
		tex.enabled = false;
		Sleeper.Attach(gameObject);
	}

	void Update()
	{
		if (listener.Positive)
		{
			Destroy(listener.playerObject);
			CameraSingleton.Visit(transform.position);
			SoundSingleton.Play(doorClip);
			ProgressSingleton.EnterStage(stage, destination);
			tex.enabled = true;
			tex.position = GraphicsSingleton.Transpose(new Vector2(0.15f, 0.05f), Side2D.BottomRight);
			SmoothEndEffect.Raise(destination, 1.0f, 1.0f);
		}
	}
}
