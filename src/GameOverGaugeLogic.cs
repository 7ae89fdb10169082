/*
 * Draws a top-right HUD gauge showing the penalty count, the level, a penalty icon and, once the
 * game data reports Finished, a clear-rank icon. Awake builds two vertex layers that share one
 * gauge material, plus two two-digit number labels read from ProgressSingleton.GameData. Update
 * clears and refills both vertex layers every frame, so rectangles never pile up, and it
 * repositions the labels. Every coordinate passes through GraphicsSingleton.Transpose with
 * Side2D.TopRight.
 */
using UnityEngine;

public class GameOverGaugeLogic : MonoBehaviour {
	GUIVertices	gaugeBase;
	GUIVertices	gaugeIcon;
	GUINumber	gaugeOver;
	GUINumber	gaugeLevel;
	
	void Awake() {
		gaugeBase	= GUIVertices.CreateGUIMaterial(this.gameObject,	Resources.Load<Material>("General/res/Materials/GUIGaugeMaterial"), 0.5f);
		gaugeBase.enabled = true;

		gaugeIcon	= GUIVertices.CreateGUIMaterial(this.gameObject,	Resources.Load<Material>("General/res/Materials/GUIGaugeMaterial"), 0.6f);
		gaugeIcon.enabled = true;

		// The label text is set only here; Update moves the labels but never rewrites them.
		gaugeOver	= GUINumber.CreateGUINumber(this.gameObject, ProgressSingleton.GameData.PenaltyCount.ToString("00"), Vector2.zero, 0.15f, 0.55f);
		gaugeOver.enabled = true;
		gaugeOver.centered = true;

		gaugeLevel	= GUINumber.CreateGUINumber(this.gameObject, ProgressSingleton.GameData.Level.ToString("00"), Vector2.zero, 0.15f, 0.55f);
		gaugeLevel.enabled = true;
		gaugeLevel.centered = true;
	}
	void Update() {
		bool	finished	= ProgressSingleton.GameData.Finished;
		// Finished widens the bar body from 0.36 to 0.47 so the rank icon drawn at x 0.46 fits,
		// and the 0.06-wide cap always starts at iconX.
		float	iconX		= finished ? 0.47f:0.36f;
		Rect	rect;

		gaugeBase.Clear();
		gaugeBase.	AddRectangle(GraphicsSingleton.Transpose(new Rect(0.00f, 0.01f, iconX, 0.12f), Side2D.TopRight),
		                         new Rect(0.0625f, 0, 0.125f, 0.125f));
		gaugeBase.	AddRectangle(GraphicsSingleton.Transpose(new Rect(iconX, 0.01f, 0.06f, 0.12f), Side2D.TopRight),
		                         new Rect(0, 0, 0.0625f, 0.125f));

		gaugeIcon.Clear();
		gaugeIcon.	AddRectangle(GraphicsSingleton.Transpose(Utils.RectByCenterSize(0.15f, 0.07f, 0.06f), Side2D.TopRight),
		                         Utils.RectByDivision(8, 8, ProgressSingleton.GameData.Penalty?2:3, 1));
		gaugeIcon.	AddRectangle(GraphicsSingleton.Transpose(Utils.RectByCenterSize(0.35f, 0.07f, 0.08f), Side2D.TopRight),
		                         Utils.RectByDivision(16, 16, 0, 14));

		gaugeOver.position	= GraphicsSingleton.Transpose(new Vector2(0.10f, 0.045f), Side2D.TopRight);
		gaugeLevel.position	= GraphicsSingleton.Transpose(new Vector2(0.30f, 0.045f), Side2D.TopRight);

		if (finished) {
			// Cell (0,2) is the fallback for None and for any rank not listed below.
			rect = Utils.RectByDivision(16, 16, 0, 2);
			switch (ProgressSingleton.GameData.Rank) {
			case ClearRank.Bronze:
				rect = Utils.RectByDivision(16, 16, 1, 2);
				break;
			case ClearRank.Silver:
				rect = Utils.RectByDivision(16, 16, 2, 2);
				break;
			case ClearRank.Gold:
				rect = Utils.RectByDivision(16, 16, 3, 2);
				break;
			case ClearRank.Crystal:
				rect = Utils.RectByDivision(16, 16, 0, 3);
				break;
			}
			gaugeIcon.	AddRectangle(GraphicsSingleton.Transpose(Utils.RectByCenterSize(0.46f, 0.068f, 0.08f), Side2D.TopRight),
			             rect);
		}
	}
}
