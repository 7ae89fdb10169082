/*
 * Renders a string as a grid of quads cut from a font atlas of 32 by 16 cells, using a separate
 * hidden GameObject that carries the mesh. The setters only store values and raise a flag. Update
 * then calls Reflect, which rebuilds the whole mesh: vertices, colours, triangles and
 * per-character UVs looked up by CharToTextureCoord. GetCharCount fixes the grid size that both
 * the vertex and the UV passes rely on. Update places the object each frame, optionally centred
 * using GetTextExtent, and reactivates it after OnEnable.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUITextEx : MonoBehaviour {
	public const float	TALK_TEXT	= 0.35f;
	public const float	GUI_TEXT	= 0.55f;

	//変数
	private	GameObject		obj				= null;
	private MeshFilter		meshFilter		= null;
	private MeshRenderer	meshRenderer	= null;
	/// <summary>
	/// OnEnable only sets this flag; the helper object is switched back on at the next Update.
	/// </summary>
	private	bool			activate		= false;
	/// <summary>
	/// Raised by every setter; Update rebuilds the mesh once and clears it.
	/// </summary>
	private bool			changed			= false;
	private	Material		mMaterial		= null;
	private bool			mCentered		= false;

	//メンバ変数
	public Material material {
		get { return mMaterial; }
		set { mMaterial = value; changed = true; }
	}
	/// <summary>
	/// Only '\n' breaks a line. Other control characters take no cell.
	/// </summary>
	private string		mText		= string.Empty;
	public string text {
		get { return mText; }
		set { mText = value; changed = true; }
	}
	private Vector2		mPosition	= Vector2.zero;
	public Vector2 position {
		get { return mPosition; }
		set { mPosition = value; changed = true; }
	}
	/// <summary>
	/// In Update the mesh is scaled by size*32, so each cell is size wide and 2*size tall in world
	/// units.
	/// </summary>
	private float		mSize		= 0.5f;
	public float size {
		get { return mSize; }
		set { mSize = value; changed = true; }
	}
	private Color		mColor		= Color.white;
	public Color color {
		get { return mColor; }
		set { mColor = value; changed = true; }
	}
	private float		mDepth		= 0.5f;
	public float depth {
		get { return mDepth; }
		set { mDepth = value; changed = true; }
	}
	public bool centered {
		get { return mCentered; }
		set { mCentered = value; changed = true; }
	}

	//作成
	public static GUITextEx CreateGUIText(GameObject obj, string text, Vector2 position, float size, float depth = 0.5f) {
		var it = obj.AddComponent<GUITextEx>();
		// The material is loaded from Resources. If it is missing or has no main texture, the text
		// stays hidden.
		it.material = Resources.Load<Material>("General/res/Materials/DefaultFontMaterial");
		it.text = text;
		it.position = position;
		it.size = size;
		// This writes the field directly, but the earlier setters have already raised changed.
		it.mDepth = depth;
		return it;
	}

	//文字からフォントテクスチャ上の座標を求める
	private static Vector2 CharToTextureCoord(char c) {
		// Characters outside every range below keep cell (0,0), the same cell as a space.
		Vector2 ret = Vector2.zero;
		// Printable ASCII fills rows 0..2. Example: 'A' is 65, offset 33, which gives column 1,
		// row 1.
		if (' ' <= c && c < 128) {
			//128 = 32 * 4;
			ret = new Vector2((c - ' ') % 32, (c - ' ') / 32);
		}
		else if (12288 <= c && c < 12544) {
			// This 256-code range fills 8 rows starting at row 3.
			ret = new Vector2((c - 12288) % 32, (c - 12288) / 32 + 3);
		}
		else if (8592 <= c && c < 8602) {
			// These ten codes take columns 0..9 of row 11; the single codes below take fixed cells
			// in the same row.
			ret = new Vector2((c - 8592) % 32, (c - 8592) / 32 + 11);
		}
		else if (c == 8229) {
			ret = new Vector2(16, 11);
		}
		else if (c == 8230) {
			ret = new Vector2(17, 11);
		}
		else if (c == 9829) {
			ret = new Vector2(18, 11);
		}
		else if (c == 9834) {
			ret = new Vector2(22, 11);
		}
		// This converts the cell to UV units, 1/32 per column and 1/16 per row; 'A' becomes
		// (0.03125, 0.0625).
		ret = Vector2.Scale(ret, new Vector2(0.03125f, 0.0625f));
		//なぜかひっくり返ってる
		ret.y = 1 - ret.y;
		// The returned y is the top edge of the cell, so 'A' ends at (0.03125, 0.9375). Reflect
		// subtracts 1/16 for the bottom edge.
		return ret;
	}
	//文字列に必要な文字数
	private	KeyValuePair<int, int>	GetCharCount(string text) {
		// h starts at 1, so an empty string still counts as one line and returns (0,1).
		int w = 0;
		int maxW = 0;
		int h = 1;
		for (var i = 0; i < text.Length; i++) {
			var c = text[i];
			if (char.IsControl(c)) {
				if (c == '\n') {
					w = 0;
					h++;
				}
			}
			else {
				w++;
				if (w > maxW) maxW = w;
			}
		}
		// Returns the widest line and the line count; "ab\ncde" gives (3,2).
		return new KeyValuePair<int, int>(maxW, h);
	}
	//文字列の実体サイズ取得
	public Vector2 GetTextExtent(string text) {
		var extent = GetCharCount(text);
		// Each character is half as wide as it is tall. This value is half the drawn block, since
		// a cell is size wide; "ab" at size 0.5 gives (0.5,0.5) for a block of 1 by 1.
		return new Vector2(extent.Key * 0.5f, extent.Value) * size;
	}
	//メッシュを更新
	//	前提
	//	・色は単色（可変長文字列にグラデーションは無理）
	private void	Reflect() {
		// The grid is widest line by line count, so shorter lines leave cells that keep all-zero
		// UVs.
		var extent = GetCharCount(text);

		var mesh = new Mesh();

		//頂点座標（文字数のスケールで正規化）
		Vector3[] vertices = new Vector3[extent.Key * extent.Value * 4];
		// Cell (i,j) sits at column i, row j downward, and its corners are stored top-left,
		// top-right, bottom-left, bottom-right.
		for (int i = 0; i < extent.Key; i++) {
			for (int j = 0; j < extent.Value; j++) {
				// Cells are stored row by row; the UV pass below must produce the same index.
				int offset = (j * extent.Key + i) * 4;
				Vector2 scale = new Vector2(0.03125f, 0.0625f);
				vertices[offset + 0] = Vector2.Scale(scale, new Vector2(i, -j));
				vertices[offset + 1] = Vector2.Scale(scale, new Vector2(i + 1, -j));
				vertices[offset + 2] = Vector2.Scale(scale, new Vector2(i, -j - 1));
				vertices[offset + 3] = Vector2.Scale(scale, new Vector2(i + 1, -j - 1));
			}
		}
		mesh.vertices = vertices;

		//頂点色（全判定）
		Color[] colors = new Color[vertices.Length];
		for (int i = 0; i < colors.Length; i++) {
			colors[i] = color;
		}
		mesh.colors = colors;

		//ポリゴン（インデックスで指定）
		int[] triangles = new int[extent.Key * extent.Value * 6];
		// The two triangles use corners (0,1,3) and (2,0,3), splitting each cell along its
		// diagonal.
		for (int i = 0; i < extent.Key * extent.Value; i++) {
			triangles[i * 6 + 0] = i * 4;
			triangles[i * 6 + 1] = i * 4 + 1;
			triangles[i * 6 + 2] = i * 4 + 3;
			triangles[i * 6 + 3] = i * 4 + 2;
			triangles[i * 6 + 4] = i * 4;
			triangles[i * 6 + 5] = i * 4 + 3;
		}
		mesh.triangles = triangles;

		//UV（取得すべき文字の位置を参照する。）
		int w = 0;
		// This walk must treat control characters exactly as GetCharCount does, or the index would
		// run past the arrays.
		int h = 0;
		Vector2[] uv = new Vector2[vertices.Length];
		for (int i = 0; i < text.Length; i++) {
			var c = text[i];
			if (char.IsControl(c)) {
				if (c == '\n') {
					w = 0;
					h++;
				}
			}
			else {
				var coord = CharToTextureCoord(c);
				// With w and h as column and row, this is the vertex offset used above, so each
				// character's UVs land on its own cell.
				var index = (h * extent.Key + w) * 4;
				uv[index + 0] = coord;
				uv[index + 1] = coord + new Vector2(0.03125f, 0.0f);
				uv[index + 2] = coord + new Vector2(0.0f, -0.0625f);
				uv[index + 3] = coord + new Vector2(0.03125f, -0.0625f);
				w++;
			}
		}
		mesh.uv = uv;

		// The old mesh is destroyed before it is replaced; on the first call this is the empty
		// mesh made in Awake.
		if (meshFilter.mesh != null)
			Destroy(meshFilter.mesh);
		meshFilter.mesh = mesh;

		//Material
		meshRenderer.sharedMaterial = material;
	}

	//初期化（レンダリング初期化）
	private void	Awake() {
		//レンダリング管理オブジェクトの生成
		obj = new GameObject("guiMaterial");
		obj.hideFlags = HideFlags.NotEditable;
		obj.layer = 8;	//	GUIレイヤー

		//メッシュフィルタの生成
		meshFilter = obj.AddComponent<MeshFilter>();
		// A placeholder mesh, so Reflect always has something to destroy.
		meshFilter.mesh = new Mesh();

		//レンダラの生成
		meshRenderer = obj.AddComponent<MeshRenderer>();
		meshRenderer.castShadows		= false;
		meshRenderer.receiveShadows		= false;
		meshRenderer.sharedMaterial		= null;
		meshRenderer.useLightProbes		= false;
	}
	//更新（オブジェクト管理と変更点の反映）
	private void	Update() {
		//変更点だけレフレクション
		if (changed) {
			Reflect();
			changed = false;
		}

		//描画
		obj.renderer.enabled = material != null && material.mainTexture != null;
		if (obj.renderer.enabled) {
			if (centered) {
				Vector2 extent = GetTextExtent(text);
				// The mesh grows right and down from its origin, so shifting left by extent.x and
				// up by extent.y puts the block's middle at the doubled position.
				obj.transform.position	= new Vector3(position.x * 2 - extent.x, -position.y * 2 + extent.y, 1 - depth);
			} else {
				obj.transform.position	= new Vector3(position.x * 2, -position.y * 2, 1 - depth);
			}
			// The factor 32 cancels the 1/32 cell width, so a cell becomes size wide.
			obj.transform.localScale	= Vector3.one * size * 32;
		}
		// The material is assigned again every frame, not only in Reflect.
		meshRenderer.sharedMaterial = material;

		//可変のフラグを動作させる
		if (activate) {
			obj.SetActiveRecursively(true);
			activate = false;
		}
	}
	//生きてるとき（動作開始）
	private void	OnEnable() {
		//メインスレッド通らないかもしれないからいつも通り
		activate = true;
	}
	//死んでるとき（動作中断）
	private void	OnDisable() {
		// This runs before obj exists if disabled during Awake, hence the null check.
		if (obj != null) {
			obj.SetActiveRecursively(false);
		}
	}
	//完全に死ぬから（管理してた奴を全部消す）
	private void	OnDestroy() {
		// This destroys the mesh this filter holds, then the helper object.
		if (meshFilter != null) Destroy(meshFilter.mesh);
		Destroy(obj);
	}
}
