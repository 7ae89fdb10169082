/*
 * Shows a speech bubble anchored to a world position. The bubble is a framed box of rectangles on
 * a GUIVertices component plus up to three GUITextEx lines, all added to this GameObject.
 * Assigning text measures the lines, resizes the box and restarts the reveal. Each Update projects
 * the anchor to the screen and types the current line one character per TEXT_SPEED seconds. When a
 * line is done it moves to the next, scrolling older lines up and fading the top one over
 * LINE_FEED.
 */
using System;
using UnityEngine;

/// <summary>
/// GUI吹き出し
/// </summary>
public class GUISpeechBubble :
	MonoBehaviour
{
	// 定数
	private const float TEXT_SPEED = 0.1f;					// 文字送り時間の基本値
	private const float LINE_FEED = 0.5f;					// 改行時間
	private const float FRAME_SIZE    = 0.05f;				// フレーム素材の大きさ
	private const float LINE_MARGIN   = -0.01f;				// 行間の大きさ

	// メンバ変数
	private GameObject obj;
	private MeshFilter meshFilter;
	private MeshRenderer meshRenderer;
	private GUIVertices guiVertices;
	private GUITextEx guiText1;
	private GUITextEx guiText2;
	private GUITextEx guiText3;
	private int currentLine;
	private int currentChar;
	private float timer;
	private float timer2;

	// プロパティ
	public Vector3 position;
	/// <summary>
	/// The value must be non-null, and Awake must have run, because guiText1 does the measuring.
	/// Width is the widest line. Height is one line's, or two lines plus LINE_MARGIN when there are
	/// more, since two lines show at rest.
	/// </summary>
	public string[] text { get { return mText; } set {
			mText = value;
			currentLine = 0;
			currentChar = 0;
			timer = 0;
			textSize = Vector2.zero;
			for (var i = 0; i < mText.Length; i++) {
				Vector2 v = guiText1.GetTextExtent(mText[i]);
				textSize.x = Mathf.Max(textSize.x, v.x);
				textSize.y = v.y;
			}
			if (mText.Length > 1) {
				textSize.y = (2) * (textSize.y) + LINE_MARGIN;
			}
			UpdateBalloon();
		} }

	private string[] mText = null;
	private Vector2 textSize;

	// オブジェクトへGUIMaterialを追加して取得
	public static GUISpeechBubble Attach(GameObject obj, Vector3 position)
	{
		// Reuses a bubble already on the object and only moves its anchor.
		GUISpeechBubble comp = obj.GetComponent<GUISpeechBubble>();
		if (comp == null) comp = obj.AddComponent<GUISpeechBubble>();
		comp.position = position;
		return comp;
	}
	
	// 吹き出し素材の生成
	private static Mesh mesh = null;
	void Awake()
	{
		// 子オブジェクトを生成
		obj = new GameObject("guiMaterial");
		obj.hideFlags = HideFlags.HideInHierarchy;
		obj.layer = 8;

		// 最初の呼び出しならメッシュデータ生成
		if (mesh == null) {
			mesh = new Mesh();
			mesh.vertices = new Vector3[]{
				new Vector3( 1, 1, 0),
				new Vector3( 1,-1, 0),
				new Vector3(-1, 1, 0),
				new Vector3(-1,-1, 0),
			};
			mesh.uv = new Vector2[]{
				new Vector2(0, 0),
				new Vector2(0, 0),
				new Vector2(0, 0),
				new Vector2(0, 0),
			};
			mesh.triangles = new int[]{0, 1, 2, 3, 2, 1};;
		}

		// メッシュの生成
		meshFilter = obj.AddComponent("MeshFilter") as MeshFilter;
		meshFilter.sharedMesh = mesh;
		
		// Rendererの生成
		meshRenderer = obj.AddComponent("MeshRenderer") as MeshRenderer;
		meshRenderer.castShadows		= false;
		meshRenderer.receiveShadows		= false;
		meshRenderer.sharedMaterial		= null;
		meshRenderer.useLightProbes		= false;
		meshRenderer.enabled 			= false;
		
		// 吹き出し素材
		guiVertices = GUIVertices.CreateGUIMaterial (gameObject, Resources.Load<Material>("General/res/Materials/TextBackMaterial"),0.8f);
		UpdateBalloon();

		// 文字列素材の生成
		guiText1 = GUITextEx.CreateGUIText(gameObject, String.Empty, Vector2.zero, 0.08f, 0.9f);
		guiText2 = GUITextEx.CreateGUIText(gameObject, String.Empty, Vector2.zero, 0.08f, 0.9f);
		guiText3 = GUITextEx.CreateGUIText(gameObject, String.Empty, Vector2.zero, 0.08f, 0.9f);
	}

	// 吹き出しの大きさに合わせて吹き出しを成形
	private void UpdateBalloon() {

		// 吹き出し表示用の頂点を更新
		guiVertices.Clear();

		// 左上
		guiVertices.AddRectangle(
			new Rect(-FRAME_SIZE - textSize.x/2, -FRAME_SIZE - textSize.y/2, FRAME_SIZE, FRAME_SIZE),
			new Rect(0, 0, 0.25f, 0.25f));
		// 上
		guiVertices.AddRectangle(
			new Rect(-textSize.x/2, -FRAME_SIZE - textSize.y/2, textSize.x, FRAME_SIZE),
			new Rect(0.25f, 0, 0.5f, 0.25f));
		// 右上
		guiVertices.AddRectangle(
			new Rect(0.0f + textSize.x/2, -FRAME_SIZE - textSize.y/2, FRAME_SIZE, FRAME_SIZE),
			new Rect(0.75f, 0, 0.25f, 0.25f));
		// 左
		guiVertices.AddRectangle(
			new Rect(-FRAME_SIZE - textSize.x/2, -textSize.y/2, FRAME_SIZE, textSize.y),
			new Rect(0, 0.25f, 0.25f, 0.5f));
		// 中
		guiVertices.AddRectangle(
			new Rect(-textSize.x/2, -textSize.y/2, textSize.x, textSize.y),
			new Rect(0.25f, 0.25f, 0.5f, 0.5f));
		// 右
		guiVertices.AddRectangle(
			new Rect(0.0f + textSize.x/2, -textSize.y/2, FRAME_SIZE, textSize.y),
			new Rect(0.75f, 0.25f, 0.25f, 0.5f));
		// 左下
		guiVertices.AddRectangle(
			new Rect(-FRAME_SIZE - textSize.x/2, 0.0f + textSize.y/2, FRAME_SIZE, FRAME_SIZE),
			new Rect(0, 0.75f, 0.25f, 0.25f));
		// 下
		guiVertices.AddRectangle(
			new Rect(-textSize.x/2, textSize.y/2, textSize.x / 2 - 0.025f, FRAME_SIZE),
			new Rect(0.25f, 0.75f, 0.25f, 0.25f));
		// The rects sit around a textSize box centred on the origin, with a FRAME_SIZE border. The
		// bottom edge is split in three so that a centred FRAME_SIZE piece gets the texture span
		// 0.25..0.75. With textSize.x 0.4 the pieces cover -0.2..-0.025, -0.025..0.025 and
		// 0.025..0.2.
		guiVertices.AddRectangle(
			new Rect(-0.025f, textSize.y/2, FRAME_SIZE, FRAME_SIZE),
			new Rect(0.25f, 0.75f, 0.5f, 0.25f));
		guiVertices.AddRectangle(
			new Rect(0.025f, textSize.y/2, textSize.x / 2 - 0.025f, FRAME_SIZE),
			new Rect(0.25f, 0.75f, 0.25f, 0.25f));
		// 右下
		guiVertices.AddRectangle(
			new Rect(0.0f + textSize.x/2, 0.0f + textSize.y/2, FRAME_SIZE, FRAME_SIZE),
			new Rect(0.75f, 0.75f, 0.25f, 0.25f));
	}

	// 吹き出しの更新
	private void UpdateSpeechBubble()
	{
		// 表示用の情報を精査
		if (mText == null || mText.Length == 0) {
			// With no text nothing is drawn and no line or character step is taken.
			guiVertices.enabled = false;
			guiText1.enabled = false;
			guiText2.enabled = false;
			guiText3.enabled = false;
			return;
		}
		Vector2 pos = GraphicsSingleton.WorldToScreen(position);
		// The text box's lower edge lands at pos.y - 0.04, and textTop is its upper edge, where
		// the first line starts.
		Vector2 center = pos - new Vector2(0, 0.04f + textSize.y/2);
		Vector2 textTop= center - new Vector2(0, textSize.y /2);
		guiVertices.enabled = true;
		guiVertices.position = center;
		// A single line is only typed out; currentLine stays 0 because there is no next line.
		if (mText.Length == 1) {
			// 一行の場合
			guiText1.enabled = true;
			Vector2 v = guiText1.GetTextExtent(mText[0]);
			guiText1.position = textTop + new Vector2(-v.x/2, 0);
			guiText1.text = mText[0].Substring(0, currentChar);
		}
		else if (currentLine == 0) {
			guiText1.enabled = true;
			Vector2 v = guiText1.GetTextExtent(mText[0]);
			guiText1.position = textTop + new Vector2(-v.x/2, 0);
			guiText1.text = mText[0].Substring(0, currentChar);
			guiText2.enabled = false;
			guiText3.enabled = false;
		}
		else if (currentLine == 1) {
			guiText1.enabled = true;
			Vector2 v = guiText1.GetTextExtent(mText[0]);
			guiText1.position = textTop + new Vector2(-v.x/2, 0);
			guiText1.text = mText[0];
			guiText2.enabled = true;
			v = guiText2.GetTextExtent(mText[1]);
			// The second line sits one line height plus LINE_MARGIN below the first.
			guiText2.position = textTop + new Vector2(-v.x/2, v.y + LINE_MARGIN);
			guiText2.text = mText[1].Substring(0, currentChar);
			guiText3.enabled = false;
		}
		else {
			// n goes from 0 to 1 over LINE_FEED seconds after a line change. It slides the
			// previous line from row 1 to row 0, the current line from row 2 to row 1, and the
			// line two back from row 0 to row -1 while that line fades. At timer 0.25, n is 0.5.
			float n = Mathf.Min(timer / LINE_FEED, 1f);
			guiText1.enabled = true;
			Vector2 v = guiText3.GetTextExtent(mText[currentLine - 1]);
			guiText1.position = textTop + new Vector2(-v.x/2, (v.y + LINE_MARGIN) * (1-n));
			guiText1.text = mText[currentLine - 1];
			guiText2.enabled = true;
			v = guiText3.GetTextExtent(mText[currentLine]);
			guiText2.position = textTop + new Vector2(-v.x/2, (v.y + LINE_MARGIN) * (2-n));
			guiText2.text = mText[currentLine].Substring(0, currentChar);
			if (timer < LINE_FEED) {
				guiText3.enabled = true;
				v = guiText3.GetTextExtent(mText[currentLine - 2]);
				guiText3.position = textTop + new Vector2(-v.x/2, -(v.y + LINE_MARGIN) * n);
				guiText3.color = new Color(1, 1, 1, 1 - timer / LINE_FEED);
				guiText3.text = mText[currentLine - 2];
			}
		}

		// 改行をしているならば
		if (currentLine < mText.Length - 1 && timer > mText[currentLine].Length * TEXT_SPEED) {
			timer = 0;
			currentLine++;
		}

		// 文字列の表示を決定
		currentChar = Mathf.Min(Mathf.FloorToInt(timer / TEXT_SPEED), mText[currentLine].Length);
	}

	// 毎フレーム更新ルーチン
	void Update()
	{
		// 吹き出しを更新
		UpdateSpeechBubble();
		// Time is added after drawing, so the first frame after a reset shows no characters.
		timer += Time.deltaTime;
	}

	// アクティブ
	void OnEnable()
	{
		if (obj != null) {
			// 描画設定
			UpdateSpeechBubble();
			obj.active = true;
		}
		guiVertices.enabled = true;
		guiText1.enabled = true;
		guiText2.enabled = true;
		guiText3.enabled = true;
	}

	// 非アクティブ
	void OnDisable()
	{
		// Resetting progress makes a re-enabled bubble type its text again from the first line.
		currentLine = 0;
		currentChar = 0;
		timer = 0;
		if (obj != null) {
			// 描画設定
			UpdateSpeechBubble();
			obj.active = false;
		}
		guiVertices.enabled = false;
		guiText1.enabled = false;
		guiText2.enabled = false;
		guiText3.enabled = false;
	}
	void OnDestroy()
	{
		// The helper components live on this GameObject, so each is destroyed along with the
		// separate drawing object.
		Destroy(obj);
		Destroy(guiVertices);
		Destroy(guiText1);
		Destroy(guiText2);
		Destroy(guiText3);
	}
}
