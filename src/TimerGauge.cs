/*
 * Each LateUpdate redraws a GUI bar at the screen point 0.8 world units above the object, its
 * length and texture span following time / maxTime.
 */
using UnityEngine;

//	残り時間のゲージ（オブジェクトの上に、time / maxTime の長さの棒を出す）
public class TimerGauge : MonoBehaviour
{
	public float maxTime = 1;
	public float time = 0;

	private const float WIDTH = 0.1f;
	private const float HEIGHT = 0.01f;
	private GUIVertices gauge;

	public static TimerGauge Attach(GameObject obj, float maxTime, float time)
	{
		var it = obj.GetComponent<TimerGauge>();
		if (it == null) it = obj.AddComponent<TimerGauge>();
		it.maxTime = maxTime;
		it.time = time;
		return it;
	}

	void Awake()
	{
		gauge = GUIVertices.CreateGUITexture(gameObject, Resources.Load<Texture>("General/res/Textures/TimerGaugeTexture"), 0.4f);
	}

	void OnEnable()
	{
		if (gauge != null) gauge.enabled = true;
	}

	void OnDisable()
	{
		if (gauge != null) gauge.enabled = false;
	}

	void LateUpdate()
	{
		// With maxTime 4 and time 1 the rate is 0.25, so the bar is 0.025 wide and shows a quarter
		// of the texture; maxTime 0 or below draws an empty bar.
		float rate = maxTime > 0 ? Mathf.Clamp01(time / maxTime) : 0;
		gauge.position = GraphicsSingleton.WorldToScreen(transform.position + Vector3.up * 0.8f);
		gauge.Clear();
		gauge.AddRectangle(new Rect(-WIDTH / 2, 0, WIDTH * rate, HEIGHT), new Rect(0, 0, rate, 1));
	}
}
