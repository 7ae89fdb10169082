/*
 * Awake builds the gauge frame once as three quads from one material. Each Update then redraws the
 * life bar and the two-digit level from ProgressSingleton.StageData. Enabling and disabling are
 * passed on to all three GUI parts.
 */
using UnityEngine;

//	レベル（残り）と体力（ProgressSingleton.StageData の Level, Life）を右上に出す（enabled の間だけ）
public class LifeGauge : MonoBehaviour
{
	GUIVertices gaugeBase;
	GUIVertices gaugeLife;
	GUINumber gaugeLevel;

	public static LifeGauge Attach(GameObject obj)
	{
		var it = obj.GetComponent<LifeGauge>();
		return it != null ? it : obj.AddComponent<LifeGauge>();
	}

	void Awake()
	{
		var material = Resources.Load<Material>("General/res/Materials/GUIGaugeMaterial");
		gaugeBase = GUIVertices.CreateGUIMaterial(gameObject, material, 0.5f);
		// The rects are measured from the top-right corner, so x grows leftward: this piece
		// touches the screen edge, and the next one covers 0.36 to 0.42 in from it.
		gaugeBase.AddRectangle(GraphicsSingleton.Transpose(new Rect(0, 0.01f, 0.36f, 0.12f), Side2D.TopRight), new Rect(1f / 16, 0, 1f / 8, 1f / 8));
		gaugeBase.AddRectangle(GraphicsSingleton.Transpose(new Rect(0.36f, 0.01f, 0.06f, 0.12f), Side2D.TopRight), new Rect(0, 0, 1f / 16, 1f / 8));
		gaugeBase.AddRectangle(GraphicsSingleton.Transpose(new Rect(0.31f, 0.03f, 0.08f, 0.08f), Side2D.TopRight), Utils.RectByDivision(16, 16, 0, 14));
		gaugeLife = GUIVertices.CreateGUIMaterial(gameObject, material, 0.6f);
		// The level digits are centered on a point 0.23 in from the right edge.
		gaugeLevel = GUINumber.CreateGUINumber(gameObject, "00", GraphicsSingleton.Transpose(new Vector2(0.23f, 0.045f), Side2D.TopRight), 0.15f, 0.55f);
		gaugeLevel.centered = true;
	}

	void Update()
	{
		//	体力の棒（右端から左へ、Life 1 で 0.16）
		gaugeLife.Clear();
		// Life 0.5 gives a width of 0.08. The bar's right end stays 0.02 from the edge, and it
		// shrinks toward that end; Clear first keeps only this frame's bar.
		gaugeLife.AddRectangle(GraphicsSingleton.Transpose(new Rect(0.02f, 0.05f, 0.16f * ProgressSingleton.StageData.Life, 0.04f), Side2D.TopRight), Utils.RectByDivision(16, 16, 1, 14));
		// The format "00" pads to two digits, so 7 shows as 07; values of 100 or more show all
		// their digits.
		gaugeLevel.text = ProgressSingleton.StageData.Level.ToString("00");
	}

	void OnEnable()
	{
		// gaugeBase stands in for all three parts, which are created together in Awake and
		// switched together.
		if (gaugeBase != null) gaugeBase.enabled = gaugeLife.enabled = gaugeLevel.enabled = true;
	}

	void OnDisable()
	{
		if (gaugeBase != null) gaugeBase.enabled = gaugeLife.enabled = gaugeLevel.enabled = false;
	}
}
