/*
 * Renders digit strings as a grid of quads, one per character cell, each sampling a cell of a 4×3
 * glyph atlas in the material's texture. Setters raise changed, and the next Update builds a whole
 * new mesh with ReflectCenter or ReflectLeft. Both size the grid with GetCharCount and pick atlas
 * cells with CharToTextureCoord. Update places the mesh's hidden GameObject every frame and shows
 * it only while the material has a main texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GUI数字
/// </summary>
public class GUINumber :
	MonoBehaviour
{
	// 最大行数
	const int maxline = 32;

	// プロパティ
	public Material material { get { return mMaterial; } set { mMaterial = value; changed = true; } }
	public string text { get { return mText; } set { mText = value; changed = true; } }
	public Vector2 position { get { return mPosition; } set { mPosition = value; changed = true; } }
	public float size { get { return mSize; } set { mSize = value; changed = true; } }
	public Color color { get { return mColor; } set { mColor = value; changed = true; } }
	public float depth { get { return mDepth; } set { mDepth = value; changed = true; } }
	public bool centered { get { return mCentered; } set { mCentered = value; changed = true; } }

	// メンバ変数
	private GameObject obj;
	private MeshFilter meshFilter;
	private MeshRenderer meshRenderer;
	private bool activate = false;
	private bool changed = false;

	private Material mMaterial = null;
	private string mText = String.Empty;
	private Vector2 mPosition = Vector2.zero;
	private float mSize = 0.5f;
	private Color mColor = Color.white;
	private float mDepth = 0.5f;
	private bool mCentered = false;

	// オブジェクトへGUIMaterialを追加して取得
	public static GUINumber CreateGUINumber(GameObject obj, string text, Vector2 position, float size, float depth = 0.55f)
	{
		GUINumber num = obj.AddComponent<GUINumber>();
		num.material = Resources.Load<Material>("General/res/Materials/DefaultNumberMaterial");
		num.text = text;
		num.position = position;
		num.size = size;
		// depth is written straight to its field. changed is already raised by the setters above,
		// so the first Update still builds the mesh.
		num.mDepth = depth;
		return num;
	}
	
	// キャラからテクスチャ座標へ変更するルーチン
	private static Vector2 CharToTextureCoord(char c)
	{
		Vector2 v = Vector2.zero;
		if ('0' <= c && c < '@') {
			// Characters '0' through '?' take atlas index code+1-'0' in a 4-wide grid: '0' is cell
			// (1,0), and '9' is index 10, cell (2,2). Anything else stays in cell (0,0).
			v = new Vector2((c +1 - '0') % 4, (c +1 - '0') / 4);
		}
		else if (c == ':') {
			v = new Vector2(3, 2);
		}
		v = Vector2.Scale(v, new Vector2(1f / 4f, 1f / 3f));
		// After scaling to cell size the y is flipped to give the cell's upper-left UV. For '9',
		// (2,2) scales to (0.5, 0.667) and flips to (0.5, 0.333); callers step down a third for
		// the lower edge.
		v.y = 1 - v.y;
		return v;
	}

	// 文字数を取得する
	private KeyValuePair<int, int> GetCharCount(string text)
	{
		// Returns the longest line's visible length and the line count. Only '\n' starts a row and
		// other control characters are skipped. An empty string gives (0, 1), and "12\n345" gives
		// (3, 2).
		int cols = 0, maxCol = 0, rows = 1;
		for (var i = 0; i < text.Length; i++) {
			char c = text[i];
			if (Char.IsControl(c)) {
				if (c == '\n') {
					cols = 0; rows++;
				}
			}
			else {
				cols++;
				if (cols > maxCol) maxCol = cols;
			}
		}
		return new KeyValuePair<int, int>(maxCol, rows);
	}
	
	// 文字列の大きさを取得
	public Vector2 GetTextExtent(string text)
	{
		// Each cell is size/32 wide and 8/3 of that tall. With size 0.08, "12\n345" measures
		// 0.0075 by about 0.0133.
		float delta = size / maxline;
		KeyValuePair<int, int> n = GetCharCount(text);
		return new Vector2(n.Key, n.Value * 8f/3f) * delta;
	}

	// Mesh情報の構築(中央寄せ)
	void ReflectCenter()
	{
		KeyValuePair<int, int> n = GetCharCount(text);
		// This is half the grid's extent in 1/4 by 1/3 cells, with x negated. The grid then runs
		// from -cols/8 to +cols/8 and from +rows/6 down to -rows/6, centred on the origin.
		Vector2 delta = new Vector2(n.Key / 4f, n.Value / 3f) / 2.0f;
		delta.x = -delta.x;
		Mesh mesh = new Mesh();

		// 頂点座標値の設定
		Vector3[] vertex = new Vector3[n.Key * n.Value * 4];
		for (int col = 0; col < n.Key; col++) {
			for (int row = 0; row < n.Value; row++) {
				int offset = (row * n.Key + col) * 4;
				Vector2 v = new Vector2(1f / 4f, 1f / 3f);
				vertex[offset +0] = delta + Vector2.Scale(v, new Vector2(col, -row));
				vertex[offset +1] = delta + Vector2.Scale(v, new Vector2(col +1, -row));
				vertex[offset +2] = delta + Vector2.Scale(v, new Vector2(col, -row -1));
				vertex[offset +3] = delta + Vector2.Scale(v, new Vector2(col +1, -row -1));
			}
		}
		mesh.vertices = vertex;

		// 頂点座標色の設定
		Color[] colors = new Color[vertex.Length];
		for (var i = 0; i < colors.Length; i++) {
			colors[i] = color;
		}
		mesh.colors = colors;

		// 頂点インデックスの設定
		int[] indices = new int[n.Key * n.Value * 6];
		// Each cell becomes triangles 0,1,3 and 2,0,3 of its four vertices.
		for (var i = 0; i < n.Key * n.Value; i++) {
			indices[i * 6 +0] = i * 4;
			indices[i * 6 +1] = i * 4 +1;
			indices[i * 6 +2] = i * 4 +3;
			indices[i * 6 +3] = i * 4 +2;
			indices[i * 6 +4] = i * 4;
			indices[i * 6 +5] = i * 4 +3;
		}
		mesh.triangles = indices;

		// 文字列情報からテクスチャ座標を算出
		int x = 0, y = 0;
		// Cells past the end of a shorter line keep zero UVs on all four corners, so they sample a
		// single texel rather than a glyph.
		Vector2[] uv = new Vector2[vertex.Length];
		for (var i = 0; i < text.Length; i++) {
			char c = text[i];
			if (Char.IsControl(c)) {
				if (c == '\n') {
					x = 0; y++;
				}
			}
			else {
				Vector2 v = CharToTextureCoord(c);
				int offset = (y * n.Key + x) * 4;
				uv[offset +0] = v;
				uv[offset +1] = v + new Vector2(1f / 4f, 0);
				uv[offset +2] = v + new Vector2(0, -1f / 3f);
				uv[offset +3] = v + new Vector2(1f / 4f, -1f / 3f);
				x++;
			}
		}
		mesh.uv = uv;

		// 反映
		if (meshFilter.mesh != null) Destroy(meshFilter.mesh);
		meshFilter.mesh = mesh;
		meshRenderer.sharedMaterial = material;
	}

	// Mesh情報の構築(左寄せ)
	void ReflectLeft()
	{
		KeyValuePair<int, int> n = GetCharCount(text);
		Mesh mesh = new Mesh();

		// 頂点座標値の設定
		Vector3[] vertex = new Vector3[n.Key * n.Value * 4];
		for (int col = 0; col < n.Key; col++) {
			for (int row = 0; row < n.Value; row++) {
				int offset = (row * n.Key + col) * 4;
				Vector2 v = new Vector2(1f / 4f, 1f / 3f);
				// Unlike ReflectCenter, the grid's upper-left corner sits at the local origin and
				// the grid grows right and down.
				vertex[offset +0] = Vector2.Scale(v, new Vector2(col, -row));
				vertex[offset +1] = Vector2.Scale(v, new Vector2(col +1, -row));
				vertex[offset +2] = Vector2.Scale(v, new Vector2(col, -row -1));
				vertex[offset +3] = Vector2.Scale(v, new Vector2(col +1, -row -1));
			}
		}
		mesh.vertices = vertex;

		// 頂点座標色の設定
		Color[] colors = new Color[vertex.Length];
		for (var i = 0; i < colors.Length; i++) {
			colors[i] = color;
		}
		mesh.colors = colors;

		// 頂点インデックスの設定
		int[] indices = new int[n.Key * n.Value * 6];
		for (var i = 0; i < n.Key * n.Value; i++) {
			indices[i * 6 +0] = i * 4;
			indices[i * 6 +1] = i * 4 +1;
			indices[i * 6 +2] = i * 4 +3;
			indices[i * 6 +3] = i * 4 +2;
			indices[i * 6 +4] = i * 4;
			indices[i * 6 +5] = i * 4 +3;
		}
		mesh.triangles = indices;

		// 文字列情報からテクスチャ座標を算出
		int x = 0, y = 0;
		Vector2[] uv = new Vector2[vertex.Length];
		for (var i = 0; i < text.Length; i++) {
			char c = text[i];
			if (Char.IsControl(c)) {
				if (c == '\n') {
					x = 0; y++;
				}
			}
			else {
				Vector2 v = CharToTextureCoord(c);
				int offset = (y * n.Key + x) * 4;
				uv[offset +0] = v;
				uv[offset +1] = v + new Vector2(1f / 4f, 0);
				uv[offset +2] = v + new Vector2(0, -1f / 3f);
				uv[offset +3] = v + new Vector2(1f / 4f, -1f / 3f);
				x++;
			}
		}
		mesh.uv = uv;

		// 反映
		if (meshFilter.mesh != null) Destroy(meshFilter.mesh);
		meshFilter.mesh = mesh;
		meshRenderer.sharedMaterial = material;
	}

	// メッシュ領域の確保
	void Awake()
	{
		// 子オブジェクトを生成
		obj = new GameObject("guiMaterial");
		obj.hideFlags = HideFlags.HideInHierarchy;
		obj.layer = 8;

		// メッシュの生成
		meshFilter = obj.AddComponent("MeshFilter") as MeshFilter;
		// Each instance holds its own mesh, since every rebuild replaces it.
		meshFilter.mesh = new Mesh();
		
		// Rendererの生成
		meshRenderer = obj.AddComponent("MeshRenderer") as MeshRenderer;
		meshRenderer.castShadows		= false;
		meshRenderer.receiveShadows		= false;
		meshRenderer.sharedMaterial		= null;
		meshRenderer.useLightProbes		= false;
	}

	// 毎フレーム更新処理
	void Update()
	{
		// 情報に変更がある場合反映
		if (changed) {
			if (centered) {
				ReflectCenter();
			}
			else {
				ReflectLeft();
			}
			changed = false;
		}
		
		// 使用可能条件を満たしている場合は表示
		obj.GetComponent<Renderer>().enabled = (material != null && material.mainTexture != null);
		// The grid is scaled by 2·size, and position is doubled with y negated and no aspect term,
		// a different mapping from GUIFrame's.
		if (obj.GetComponent<Renderer>().enabled) {
			// 座標の設定
			obj.transform.position = new Vector3((position.x * 2) , -position.y * 2, 1 - depth);
			// 大きさの設定
			obj.transform.localScale = Vector3.one * size * 2f;
		}

		// マテリアルの再設定
		meshRenderer.sharedMaterial = material;

		// 有効化
		if (activate) {
			// Reactivation waits for the first Update after OnEnable, while OnDisable hides the
			// object at once.
			obj.SetActiveRecursively(true);
			activate = false;
		}
	}

	// アクティブ
	void OnEnable()
	{
		activate = true;
	}

	// 非アクティブ
	void OnDisable()
	{
		if (obj != null) {
			// 描画設定
			obj.SetActiveRecursively(false);
		}
	}
	void OnDestroy()
	{
		Destroy(obj);
	}
}
