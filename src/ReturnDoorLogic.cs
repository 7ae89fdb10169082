/*
 * A door that, once the player is within radius 0.6, removes the player, centres the camera on the
 * door, shows the saving icon, calls CancelRestart and fades smoothly back to CentralScene.
 */
using UnityEngine;

public class ReturnDoorLogic : MonoBehaviour {

	private PlayerListener listener;
	private GUITextureEx tex;
	
	private void Awake() {
		LightCaster.Attach (gameObject, 1.5f);
		listener = PlayerListener.Attach(gameObject);
		listener.radius = 0.6f;
		tex = GUITextureEx.CreateGUITexture (gameObject, Resources.Load<Texture> ("General/Commons/Exit/res/SavingTexture"), new Vector2 (0.9f, 0.95f), 0.25f, new Rect (0, 0, 1, 1), 1f);
		tex.enabled = false;
	}

	void Update () {
		if(listener.Positive) {
			Destroy(listener.playerObject);
			CameraSingleton.Visit(transform.position);
			SoundSingleton.Play("General/Commons/Exit/res/DoorSound");
			tex.enabled = true;
			tex.position = GraphicsSingleton.Transpose(new Vector2(0.15f,0.05f),Side2D.BottomRight);

			// CancelRestart runs before the transition is raised, so it takes effect before the
			// hub loads.
			ProgressSingleton.CancelRestart ();

			SmoothEndEffect.Raise ("CentralScene", 1, 1);
		}
	}
}
