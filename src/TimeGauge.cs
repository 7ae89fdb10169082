/*
 * Builds a top-left clock panel once in Awake from two rectangles of a gauge material plus a
 * number text, then rewrites the text every frame from the stage's elapsed seconds; enabling or
 * disabling the component toggles both parts.
 */
using System;
using UnityEngine;

//	ステージの経過時間（ProgressSingleton.StageData.Time）を左上に出す（enabled の間だけ）
public class TimeGauge : MonoBehaviour
{
	GUIVertices gaugeBase;
	GUINumber gaugeTime;

	public static TimeGauge Attach(GameObject obj)
	{
		var it = obj.GetComponent<TimeGauge>();
		return it != null ? it : obj.AddComponent<TimeGauge>();
	}

	void Awake()
	{
		gaugeBase = GUIVertices.CreateGUIMaterial(gameObject, Resources.Load<Material>("General/res/Materials/GUIGaugeMaterial"), 0.5f);
		gaugeBase.AddRectangle(GraphicsSingleton.Transpose(new Rect(0, 0.01f, 0.2f, 0.12f), Side2D.TopLeft), new Rect(1f / 16, 0, 1f / 8, 1f / 8));
		gaugeBase.AddRectangle(GraphicsSingleton.Transpose(new Rect(0.2f, 0.01f, 0.06f, 0.12f), Side2D.TopLeft), new Rect(3f / 16, 0, 1f / 16, 1f / 8));
		gaugeTime = GUINumber.CreateGUINumber(gameObject, "00:00", GraphicsSingleton.Transpose(new Vector2(0.03f, 0.045f), Side2D.TopLeft), 0.15f, 0.55f);
	}

	void Update()
	{
		// DateTime(0) plus 125 seconds formats as 02:05; from one hour on, mm wraps back to 00.
		gaugeTime.text = new DateTime(0).AddSeconds(ProgressSingleton.StageData.Time).ToString("mm:ss");
	}

	void OnEnable()
	{
		if (gaugeBase != null) gaugeBase.enabled = gaugeTime.enabled = true;
	}

	void OnDisable()
	{
		if (gaugeBase != null) gaugeBase.enabled = gaugeTime.enabled = false;
	}
}
