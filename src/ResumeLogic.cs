/*
 * Shows the first comment text, points the camera, waits three seconds, then ends the game when
 * Level is 0 and otherwise fades smoothly to the restart scene.
 */
using UnityEngine;
using System.Collections;

public class ResumeLogic : MonoBehaviour {

	private Commenter commenter;
	private GUITextEx guiText;

	// Use this for initialization
	void Start () {
		commenter = Commenter.Attach (gameObject);

		guiText = GUITextEx.CreateGUIText(gameObject, commenter.text[0], GraphicsSingleton.Transpose(new Vector2(0f,0.43f),Side2D.Center), 0.1f, 0.7f);
		guiText.centered = true;

		StartCoroutine (DoUpdate ());
	}

	IEnumerator DoUpdate() {
		CameraSingleton.LookAt (new Vector3 (0, 1e0f, -3));
		yield return new WaitForSeconds (3);
		if (ProgressSingleton.GameData.Level == 0) {
			ProgressSingleton.GameOverGame ();
			GameOverEffect.Raise (1, 3);
		} else {
			SmoothEndEffect.Raise ("RestartScene", 1, 3);
		}
	}
}
