/*
 * Draws one stage's record gauge in the top-left corner, made of a base bar, three star slots and
 * a best time, rebuilt every frame. It fades in or out over APPEAR_PERIOD as the player enters or
 * leaves radius 3.5, and the public Engauge methods, reached by name through SendMessage, make a
 * part pulse during the first second.
 */
using System;
using UnityEngine;

public class StartGaugeLogic : MonoBehaviour {

	// ゲージをフェードアウトさせる時間
	const float APPEAR_PERIOD = 0.5f;

	// 各GUIの設定
	GUIVertices gaugeBase;
	GUIVertices gaugeStars;
	GUINumber gaugeTime;

	PlayerListener listener;

	// 以前プレイヤーが近くにいたかどうか
	bool prestate;

	// ゲージパーツを点灯させるフラグ
	bool engaugeStar1;
	bool engaugeStar2;
	bool engaugeStar3;
	/// <summary>
	/// Set by the Engauge methods; they only show an effect while expandTimer is still running.
	/// </summary>
	bool engaugeTime;

	// ゲージ消失までの時間
	float timer;

	// ゲージ拡張演出の時間
	float expandTimer = 1;

	// 対象レベル番号
	public int stage;

	/// <summary>
	/// When false, no stars are drawn and the bar and time use the shorter layout.
	/// </summary>
	public bool hasStar = true;

	public void EngaugeStar1() {
		engaugeStar1 = true;
	}

	public void EngaugeStar2() {
		engaugeStar2 = true;
	}

	public void EngaugeStar3() {
		engaugeStar3 = true;
	}

	public void EngaugeTime() {
		engaugeTime = true;
	}

	void Awake () {
		
		listener = PlayerListener.Attach (gameObject);
		listener.radius = 3.5f;
		// Seeding prestate from the listener avoids starting a fade on the first frame.
		prestate = listener.Positive;
		
		gaugeBase = GUIVertices.CreateGUIMaterial (gameObject, Resources.Load<Material> ("General/res/Materials/GUIGaugeMaterial"), 0.5f);
		gaugeBase.enabled = false;
		gaugeStars = GUIVertices.CreateGUIMaterial (gameObject, Resources.Load<Material> ("General/res/Materials/GUIGaugeMaterial"), 0.6f);
		gaugeStars.enabled = false;
		gaugeTime = GUINumber.CreateGUINumber (gameObject, "00:00", GraphicsSingleton.Transpose(new Vector2(0.28f,0.045f),Side2D.TopLeft), 0.15f, 0.55f);
	}

	void Update () {
		if (hasStar) {
			gaugeBase.Clear ();
			gaugeBase.AddRectangle (new Rect(GraphicsSingleton.Transpose(new Rect(0,0.01f,0.45f,0.12f),Side2D.TopLeft)), new Rect (1f / 16, 0, 1f / 8, 1f / 8));
			gaugeBase.AddRectangle (new Rect(GraphicsSingleton.Transpose(new Rect(0.45f,0.01f,0.06f,0.12f),Side2D.TopLeft)), new Rect (3f / 16, 0, 1f / 16, 1f / 8));
			gaugeStars.Clear ();
			{
				Vector2 pos = new Vector2 (0.06f, 0.07f);
				float r = 0.04f;
				if (engaugeStar1) {
					// With expandTimer e falling from 1 to 0, 0.09 - 0.2(e-0.5)^2 gives 0.04 at 1,
					// 0.09 at 0.5 and 0.04 at 0, so the star swells and settles back to its normal
					// radius.
					r = 0.09f - 0.2f * (expandTimer - 0.5f) * (expandTimer - 0.5f);
				}
				// HasLevel chooses between two texture cells, u = 1/4 or 3/8, for an earned or
				// missing star.
				gaugeStars.AddRectangle (new Rect (GraphicsSingleton.Transpose (new Rect (pos.x - r, pos.y - r, 2 * r, 2 * r), Side2D.TopLeft)), new Rect (ProgressSingleton.GameData.HasLevel(stage,1) ? 1f / 4 : 3f / 8, 0, 1f / 8, 1f / 8));
			}
			{
				Vector2 pos = new Vector2 (0.14f, 0.07f);
				float r = 0.04f;
				if (engaugeStar2) {
					r = 0.09f - 0.2f * (expandTimer - 0.5f) * (expandTimer - 0.5f);
				}
				gaugeStars.AddRectangle (new Rect (GraphicsSingleton.Transpose (new Rect (pos.x - r, pos.y - r, 2 * r, 2 * r), Side2D.TopLeft)), new Rect (ProgressSingleton.GameData.HasLevel(stage,2) ? 1f / 4 : 3f / 8, 0, 1f / 8, 1f / 8));
			}
			{
				Vector2 pos = new Vector2 (0.22f, 0.07f);
				float r = 0.04f;
				if (engaugeStar3) {
					r = 0.09f - 0.2f * (expandTimer - 0.5f) * (expandTimer - 0.5f);
				}
				gaugeStars.AddRectangle (new Rect (GraphicsSingleton.Transpose (new Rect (pos.x - r, pos.y - r, 2 * r, 2 * r), Side2D.TopLeft)), new Rect (ProgressSingleton.GameData.HasLevel(stage,3) ? 1f / 4 : 3f / 8, 0, 1f / 8, 1f / 8));
			}
			gaugeTime.position = GraphicsSingleton.Transpose(new Vector2(0.28f,0.045f),Side2D.TopLeft);
			if (engaugeTime) {
				// The same curve for the time text gives 0.15 at both ends, the size it was
				// created with, and 0.25 at the midpoint.
				gaugeTime.size = 0.25f - 0.4f * (expandTimer - 0.5f) * (expandTimer - 0.5f);
			}
		}else{
			gaugeBase.Clear ();
			gaugeBase.AddRectangle (new Rect(GraphicsSingleton.Transpose(new Rect(0,0.01f,0.2f,0.12f),Side2D.TopLeft)), new Rect (1f / 16, 0, 1f / 8, 1f / 8));
			gaugeBase.AddRectangle (new Rect(GraphicsSingleton.Transpose(new Rect(0.2f,0.01f,0.06f,0.12f),Side2D.TopLeft)), new Rect (3f / 16, 0, 1f / 16, 1f / 8));
			gaugeTime.position = GraphicsSingleton.Transpose(new Vector2(0.03f,0.045f),Side2D.TopLeft);
			if (engaugeTime) {
				gaugeTime.size = 0.25f - 0.4f * (expandTimer - 0.5f) * (expandTimer - 0.5f);
			}
		}

		if (prestate != listener.Positive) {
			timer = APPEAR_PERIOD;
		}
		// Parts stay enabled while the player is near or a fade is still running.
		gaugeBase.enabled = listener.Positive || timer > 0;
		gaugeStars.enabled = hasStar && (listener.Positive || timer > 0);
		gaugeTime.enabled = listener.Positive || timer > 0;

		float time = ProgressSingleton.GameData.TimeRecord (stage);
		// NaN marks a stage with no recorded time.
		if (float.IsNaN (time)) {
			gaugeTime.text = "00:00";
		} else {
			// Seconds are added to tick 0 and shown as minutes:seconds, so 75.4 shows "01:15";
			// hours are dropped, so 3700 shows "01:40".
			DateTime dateTime = new DateTime (0);
			dateTime = dateTime.AddSeconds (ProgressSingleton.GameData.TimeRecord (stage));
			gaugeTime.text = dateTime.ToString ("mm:ss");
		}

		if (timer > 0) {
			if (listener.Positive) {
				// Entering fades in and leaving fades out: with timer 0.25 of 0.5, alpha is 0.5
				// either way, while at 0.4 it is 0.2 when entering and 0.8 when leaving.
				gaugeBase.color = new Color (1, 1, 1, 1f - Mathf.Clamp01 (timer / APPEAR_PERIOD));
				gaugeStars.color = new Color (1, 1, 1, 1f - Mathf.Clamp01 (timer / APPEAR_PERIOD));
				gaugeTime.color = new Color (1, 1, 1, 1f - Mathf.Clamp01 (timer / APPEAR_PERIOD));
			} else {
				gaugeBase.color = new Color (1, 1, 1, Mathf.Clamp01 (timer / APPEAR_PERIOD));
				gaugeStars.color = new Color (1, 1, 1, Mathf.Clamp01 (timer / APPEAR_PERIOD));
				gaugeTime.color = new Color (1, 1, 1, Mathf.Clamp01 (timer / APPEAR_PERIOD));
			}
			timer -= Time.deltaTime;
		}
		// expandTimer starts at 1 and runs down from Awake whatever the flags are, so an Engauge
		// call made more than a second later shows no pulse.
		if (expandTimer > 0) {
			expandTimer -= Time.deltaTime;
		}
		prestate = listener.Positive;
	}
}
