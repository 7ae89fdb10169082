/*
 * Shows the game-over screen with the penalty count, fades in from black, and on Jump plays a
 * sound and leaves its single switcher state, whose Deactivate case fades to the restart scene.
 */
using UnityEngine;

public class GameOverGUI : MonoBehaviour {

	Switcher switcher;

	GUITextureEx gameOverTex;
	GUITextureEx overTex;
	GUINumber overNum;
	Fader fader;

	// Use this for initialization
	void Start () {
		InputSingleton.layer = InputSingleton.MENU_LAYER;
		CameraSingleton.Look (Vector3.zero, new Vector3 (0, 0, 10));

		Load ();
		switcher = Switcher.Attach (gameObject);
		switcher.Add ("CircleLogo", CircleLogo);
		switcher.Switch ("CircleLogo");
	}


	void Load() {
		fader = gameObject.AddComponent<Fader> ();
		fader.color = Color.black;
		fader.period = 1;
		gameOverTex = GUITextureEx.CreateGUIMaterial (gameObject, Resources.Load<Material> ("Specific/Scenes/GameOverScene/res/GameOverMaterial"), new Vector2(0,0.1f), 1.58f, new Rect (0, 0, 1, 1), 0.5f);
		overTex = GUITextureEx.CreateGUIMaterial (gameObject, Resources.Load<Material> ("General/res/Materials/GUIGaugeMaterial"), new Vector2(-0.06f,0.3f), 0.15f, Utils.RectByDivision(8,8,2,1), 0.6f);
		// The format "00" pads to at least two digits: 3 shows as "03", while 123 stays "123".
		overNum = GUINumber.CreateGUINumber (gameObject, ProgressSingleton.GameData.PenaltyCount.ToString ("00"), new Vector2(0.06f,0.27f), 0.2f, 0.55f);
		overNum.enabled = true;
		overNum.centered = true;
	}

	void CircleLogo(SwitcherEvent e, float t) {
		switch (e) {
		case SwitcherEvent.Activate:
			fader.FadeIn ();
			break;
		case SwitcherEvent.Update:
			if(InputSingleton.getActionEnd(InputAction.Jump)) {
				SoundSingleton.Play("Specific/res/SE/PushSound");
				// Switching to null ends this state; the scene change itself is started from the
				// Deactivate case below.
				switcher.Switch (null);
			}
			break;
		case SwitcherEvent.Deactivate:
			FadeEndEffect.Raise ("RestartScene", 1, 1f);
			break;
		}
	}

}
