/*
 * Exit door of a stage. Awake sets up a light, a player listener of radius 0.6, a hidden overlay
 * texture and a sleeper. Once the listener turns Positive, Update removes the player, records the
 * exit and fades to "CentralScene".
 */
using UnityEngine;

public class GoalDoorLogic : MonoBehaviour
{
	AudioClip doorClip;
	PlayerListener listener;



	GUITextureEx tex;
	public int stage;

	void Awake()
	{
		doorClip = Resources.Load<AudioClip>("General/Commons/Exit/res/DoorSound");
		LightCaster.Attach(gameObject, 1.5f);
		listener = PlayerListener.Attach(gameObject);
		listener.radius = 0.6f;
		tex = GUITextureEx.CreateGUITexture(gameObject, Resources.Load<Texture>("General/Commons/Exit/res/SavingTexture"), new Vector2(0.9f, 0.95f), 0.25f, new Rect(0, 0, 1, 1), 1.0f);
		tex.enabled = false;
		Sleeper.Attach(gameObject);

		// Stage keeps its default 0 unless it is set in the inspector; that case is only logged,
		// and setup still completes.
		if (stage == 0)
		{
			Debug.LogError("Wrong Stage Id!");
		}
	}
	
	void Update()
	{
		if (listener.Positive)
		{
			Destroy(listener.playerObject);
			CameraSingleton.Visit(transform.position);
			ProgressSingleton.ExitStage();
			SoundSingleton.Play(doorClip);
			tex.enabled = true;
			tex.position = GraphicsSingleton.Transpose(new Vector2(0.15f, 0.05f), Side2D.BottomRight);
			FadeEndEffect.Raise("CentralScene", 1.0f, 1.0f);
		}
	}
}
