/*
 * Plays the ending: a coroutine steps through nine captions and five images in six-second slots,
 * then shows the player's clear rank, while Update derives all fades from one timer kept in step
 * with those slots and, in the rank phase, waits for Jump to return to the hub.
 */
using UnityEngine;
using System.Collections;

public class EndingGUI : MonoBehaviour {

	private float timer;

	private GUIColor guiColor;
	private GUITextureEx guiTexture;
	private GUITextureEx rankTexture;
	private GUITextEx guiText;
	
	private Commenter commenter;
	private string[] texts;

	// Use this for initialization
	void Start () {
		// A timeScale of 3 speeds up both the scaled WaitForSeconds and Time.deltaTime, so each
		// six-second slot lasts two real seconds and the coroutine and timer stay in step.
		Time.timeScale = 3;
		InputSingleton.layer = InputSingleton.MENU_LAYER;
		ProgressSingleton.FinishGame ();
		commenter = Commenter.Attach (gameObject);
		// Indexes 0 to 12 are read below, so the text list needs at least thirteen entries.
		texts = commenter.text;
		MusicSingleton.clip = Resources.Load<AudioClip>("Specific/Scenes/EndingScene/res/EndingMusic");

		guiText = GUITextEx.CreateGUIText(gameObject, string.Empty, GraphicsSingleton.Transpose(new Vector2(0f,0.43f),Side2D.Center), 0.1f, 0.7f);
		guiText.centered = true;
		guiColor = GUIColor.CreateGUIColor (gameObject, GraphicsSingleton.Transpose (new Rect (0, 0, 1.58f, 0.75f), Side2D.Center), Color.white, 0.3f);
		guiTexture = GUITextureEx.CreateGUITexture(gameObject, Resources.Load<Texture> ("Specific/Scenes/EndingScene/res/EndingTexture1"), GraphicsSingleton.Transpose(Vector2.zero,Side2D.Center), 0.7f, new Rect(0,0,1,1), 0.5f);
		rankTexture = GUITextureEx.CreateGUITexture(gameObject, Resources.Load<Texture> ("General/res/Materials/Textures/GUIGaugeTexture"), GraphicsSingleton.Transpose(new Vector2(0,-0.3f),Side2D.Center), 0.2f, new Rect(0,0,1,1), 0.6f);
		rankTexture.enabled = false;

		StartCoroutine (DoUpdate ());
	}

	IEnumerator DoUpdate() {
		guiText.text = texts [0];
		yield return new WaitForSeconds (6f);
		guiText.text = texts [1];
		yield return new WaitForSeconds (6f);
		
		guiTexture.size = 0.7f;
		guiTexture.texture = Resources.Load<Texture> ("Specific/Scenes/EndingScene/res/EndingTexture2");
		guiText.text = texts [2];
		yield return new WaitForSeconds (6f);
		guiText.text = texts [3];
		yield return new WaitForSeconds (6f);
		
		guiTexture.texture = Resources.Load<Texture> ("Specific/Scenes/EndingScene/res/EndingTexture3");
		guiText.text = texts [4];
		yield return new WaitForSeconds (6f);
		guiText.text = texts [5];
		yield return new WaitForSeconds (6f);
		
		guiTexture.texture = Resources.Load<Texture> ("Specific/Scenes/EndingScene/res/EndingTexture4");
		guiText.text = texts [6];
		yield return new WaitForSeconds (6f);
		guiText.text = texts [7];
		yield return new WaitForSeconds (6f);
		
		guiTexture.texture = Resources.Load<Texture> ("Specific/Scenes/EndingScene/res/EndingTexture5");
		guiText.text = texts [8];
		yield return new WaitForSeconds (6f);
		
		rankTexture.enabled = true;
		// Each rank picks its own gauge cell and caption 9 to 12; any other rank keeps caption 8
		// and the default texture coordinates.
		switch (ProgressSingleton.GameData.Rank) {
		case ClearRank.Bronze:
			rankTexture.texCoords = Utils.RectByDivision (16, 16, 1, 2);
			guiText.text = texts [9];
			break;
		case ClearRank.Silver:
			rankTexture.texCoords = Utils.RectByDivision (16, 16, 2, 2);
			guiText.text = texts [10];
			break;
		case ClearRank.Gold:
			rankTexture.texCoords = Utils.RectByDivision (16, 16, 3, 2);
			guiText.text = texts [11];
			break;
		case ClearRank.Crystal:
			rankTexture.texCoords = Utils.RectByDivision (16, 16, 0, 3);
			guiText.text = texts [12];
			break;
		}
	}

	void Update () {
		if (timer < 54) {
			// Caption brightness is a triangle per 6-second slot: timer 0 gives 0, 3 gives 1 and 6
			// gives 0 again, so each text fades in and out around its swap.
			float b = (1 - Mathf.Abs(timer % 6 - 3) / 3);
			guiText.color = new Color (b,b,b);
			// Image alpha spans 12 seconds, two captions: 3 - |t%12-6|/2, clamped, is 0 at 0, 1
			// from 2 to 10 and 0 at 12, matching the image swaps.
			guiTexture.color = new Color (1, 1, 1, Mathf.Clamp01 (3f - Mathf.Abs (timer % 12 - 6) * 0.5f));
		} else {
			// 54 is nine 6-second slots; after it the rank fades in over 6 seconds while the image
			// and backdrop dim to half brightness.
			float a = Mathf.Clamp01((timer - 54) / 6);
			guiText.color = new Color (a,a,a);
			rankTexture.color = new Color (1, 1, 1, a);

			guiTexture.color = new Color (1 - 0.5f * a, 1 - 0.5f * a, 1 - 0.5f * a, 1);
			guiColor.color = new Color (1 - 0.5f * a, 1 - 0.5f * a, 1 - 0.5f * a, 1);

			if(InputSingleton.getActionEnd(InputAction.Jump)) {
				SoundSingleton.Play ("Specific/res/SE/PushSound");
				FadeEndEffect.Raise ("CentralScene", 3, 1f);
				// Destroying this component stops Update, so Jump starts the fade only once.
				Destroy (this);
			}
		}

		timer += Time.deltaTime;
	}
}
