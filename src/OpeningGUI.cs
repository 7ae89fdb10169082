/*
 * Shows the circle logo on a black fade-in and, once its only switcher state passes two seconds,
 * leaves it so the Deactivate case fades to the title scene.
 */
using UnityEngine;

public class OpeningGUI : MonoBehaviour {

	Switcher switcher;

	GUITextureEx circleLogo;
	Fader fader;

	// Use this for initialization
	void Start () {
		InputSingleton.layer = InputSingleton.MENU_LAYER;

		Load ();
		switcher = Switcher.Attach (gameObject);
		switcher.Add ("CircleLogo", CircleLogo);
		switcher.Switch ("CircleLogo");
	}


	void Load() {
		fader = gameObject.AddComponent<Fader> ();
		fader.color = Color.black;
		fader.period = 1;
		circleLogo = GUITextureEx.CreateGUITexture (gameObject, Resources.Load<Texture2D> ("Specific/Scenes/OpeningScene/res/CircleLogoTexture"), Vector2.zero, 1f, new Rect (0, 0, 1, 1), 0.5f);
	}

	void CircleLogo(SwitcherEvent e, float t) {
		switch (e) {
		case SwitcherEvent.Activate:
			fader.FadeIn ();
			break;
		case SwitcherEvent.Update:
			// Past t = 2 the state is ended; the fade to the title is started from Deactivate, not
			// here.
			if(t > 2) {
				switcher.Switch (null);
			}
			break;
		case SwitcherEvent.Deactivate:
			FadeEndEffect.Raise ("TitleScene", 2, 1f);
			break;
		}
	}
}
