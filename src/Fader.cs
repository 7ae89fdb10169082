/*
 * Fade sets the start and end alpha and applies the first frame at once. Update then lerps the
 * alpha of a full-screen GUIColor by the elapsed time over period.
 */
using UnityEngine;

//	画面全体を color で覆い、period 秒かけて消す（FadeIn）・出す（FadeOut）
public class Fader : MonoBehaviour
{
	public Color color = Color.black;
	public float period = 1;

	private GUIColor guiColor = null;
	private float from = 0, to = 0, timer = 0;

	public void FadeIn() { Fade(1, 0); }
	public void FadeOut() { Fade(0, 1); }

	private void Fade(float from, float to)
	{
		this.from = from;
		this.to = to;
		timer = 0;
		Update();
	}

	void Awake()
	{
		guiColor = GUIColor.CreateGUIColor(gameObject, new Rect(0, 0, GraphicsSingleton.aspectRatio, 1), Color.clear, 1);
	}

	void Update()
	{
		Color c = color;
		// Lerp clamps, so after period the alpha stays at the end value. With period 1 and timer
		// 0.25, a FadeOut gives alpha 0.25.
		c.a = Mathf.Lerp(from, to, timer / period);
		guiColor.color = c;
		timer += Time.deltaTime;
	}
}
