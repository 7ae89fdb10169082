/*
 * Runs the title screen from one coroutine: the camera eases back for up to 15 seconds while Jump
 * is awaited, then the saved PlayState decides whether to fade to the hub, resume or restart. Move
 * holds the same steps as a switcher handler.
 */
using UnityEngine;
using System.Collections;

public class TitleGUI : MonoBehaviour {

	Switcher switcher;

	GUITextureEx circleLogo;

	public GameObject obj;

	// Use this for initialization
	void Start () {
		InputSingleton.layer = InputSingleton.MENU_LAYER;

		StartCoroutine (DoUpdate ());
	}

	IEnumerator DoUpdate() {
		CameraSingleton.Look (Vector3.zero, new Vector3 (0, 0, 1));
		float timer = 0;
		while (true) {
			{
				if (timer < 15) {
					float f = Utils.SigmoidLerp (0, 16, timer * (1f / 16), 1);
					// Past 15 seconds the camera keeps its last position.
					CameraSingleton.Look (-Vector3.forward * f * 14f / 16, new Vector3 (0, 0, 1));
				}
			}
			{
				if (InputSingleton.getActionBegin (InputAction.Jump)) {
					SoundSingleton.Play ("Specific/res/SE/PushSound");
					break;
				}
			}
			timer += Time.deltaTime;
			// Yielding 0 waits one frame, so Jump is checked once per frame.
			yield return 0;
		}
		// 遷移
		switch (ProgressSingleton.GameData.PlayState) {
		// A PlayState other than these three leaves the title with no transition.
		case PlayState.Central:
			FadeEndEffect.Raise ("CentralScene", 2, 1f);
			break;
		case PlayState.Playing:
			// Only the Playing state calls ResumeGame before the fade to the resume scene.
			ProgressSingleton.ResumeGame ();
			FadeEndEffect.Raise ("ResumeScene", 2, 1f);
			break;
		case PlayState.Restart:
			FadeEndEffect.Raise ("RestartScene", 2, 1f);
			break;
		}
	}

	void Move(SwitcherEvent e, float t) {
		switch (e) {
		case SwitcherEvent.Activate:
			CameraSingleton.Look (Vector3.zero, new Vector3 (0, 0, 1));
			break;
		case SwitcherEvent.Update:
			if(t<15) {
				float f = Utils.SigmoidLerp(0,16,t/16,1);
				CameraSingleton.Look (-Vector3.forward * f * 14/16, new Vector3 (0, 0, 1));
			}
			if(InputSingleton.getActionBegin(InputAction.Jump)) {
				SoundSingleton.Play("Specific/res/SE/PushSound");
				switcher.Switch (null);
			}
			break;
		case SwitcherEvent.Deactivate:
			// 遷移
			switch(ProgressSingleton.GameData.PlayState) {
			case PlayState.Central:FadeEndEffect.Raise ("CentralScene", 2, 1f);break;
				case PlayState.Playing:ProgressSingleton.ResumeGame();FadeEndEffect.Raise ("ResumeScene", 2, 1f);break;
				case PlayState.Restart:FadeEndEffect.Raise ("RestartScene", 2, 1f);break;
			}
			break;
		}
	}
}
