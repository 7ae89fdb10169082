/*
 * Plays a one-shot splash in which a texture and a half-transparent black shadow slide across the
 * screen over period seconds. Afterwards the component removes itself and its two GUITextureEx
 * layers.
 */
using UnityEngine;

/// <summary>
/// ゲームスプラッシュ操作
/// </summary>
public class GUISplash :
	MonoBehaviour
{
	// メンバ変数
	private float timer;
	private GUITextureEx image;
	private GUITextureEx shadow;

	// プロパティ
	public Texture texture;
	public float period = 2f;
	public float size = 1f;
	public float y = 0.5f;

	// オブジェクトへGUIMaterialを追加して取得
	public static GUISplash CreateSplash(GameObject obj, Texture texture, float size)
	{
		GUISplash comp = obj.GetComponent<GUISplash>();
		if (comp == null) comp = obj.AddComponent<GUISplash>();
		comp.texture = texture;
		comp.size = size;
		return comp;
	}
	
	// スプラッシュの素材を生成する
	void Awake()
	{
		image = GUITextureEx.CreateGUITexture(gameObject, null, new Vector2(1f, 0.5f), 1f, new Rect(0, 0, 1f, 1f), 1f);
		shadow = GUITextureEx.CreateGUITexture(gameObject, null, new Vector2(1f, 0.45f), 1f, new Rect(0, 0, 1f, 1f), 0.8f);
		shadow.color = new Color(0, 0, 0, 0.5f);
	}

	// 毎フレーム更新処理
	void Update()
	{
		// 更新
		if (timer < period) {
			image.texture = texture;
			shadow.texture = texture;
			image.size = size;
			shadow.size = size;
			// With period 2 at t 1, the image is at x 0.75 and still opaque, because its alpha
			// holds at 1 until halfway. The shadow moves linearly and is at x 0.5 with alpha 0.25.
			image.color = new Color(1f, 1f, 1f, Mathf.Clamp01(2f - 2f * timer / period));
			shadow.color = new Color(0f, 0f, 0f, 0.5f * Mathf.Clamp01(1f - timer / period));
			image.position = new Vector2(1f - timer * timer / period / period, y);
			shadow.position = new Vector2(1f - timer / period, y - 0.05f);
		}
		else
		{
			// 終了
			Destroy(this);
		}
		timer += Time.deltaTime;
	}

	// アクティブ
	void OnEnable()
	{
		image.enabled = true;
		shadow.enabled = true;
	}

	// 非アクティブ
	void OnDisable()
	{
		image.enabled = false;
		shadow.enabled = false;
	}
	/// <summary>
	/// Destroying both layers here clears the splash once Destroy(this) runs.
	/// </summary>
	void OnDestroy()
	{
		Destroy(image);
		Destroy(shadow);
	}
}
