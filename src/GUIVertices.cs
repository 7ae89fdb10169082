/*
 * Keeps matching lists of screen rectangles and texture rectangles and turns them into one mesh on
 * a separate object in layer 8, drawn with a material from a shader found by name. Changes to
 * rectangles, position or color only set changed; Update then rebuilds the mesh once and places
 * the object at twice the GUI position. Enabling, disabling and destroying are passed on to that
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

//	ポリゴンで画像の矩形をいくつも並べるやつ（Clear から AddRectangle で積む）
public class GUIVertices : MonoBehaviour {
	//内部
	private	GameObject		obj				= null;
	private MeshFilter		meshFilter		= null;
	private MeshRenderer	meshRenderer	= null;
	private	bool			changed			= false;
	/// <summary>
	/// rects and coords are parallel: entry i of each describes the same quad, and Clear and
	/// AddRectangle keep them in step.
	/// </summary>
	private	List<Rect>		rects			= new List<Rect>();
	private	List<Rect>		coords			= new List<Rect>();

	//メンバ変数
	private Material	material	= null;
	private Vector2		mPosition	= Vector2.zero;
	public Vector2 position {
		get { return mPosition; }
		set { mPosition = value; changed = true; }
	}
	private Color		mColor		= Color.white;
	public Color color {
		get { return mColor; }
		set { mColor = value; changed = true; }
	}
	private float		depth		= 0.5f;

	//作成関連
	//マテリアルから作る
	public static GUIVertices CreateGUIMaterial(GameObject obj, Material material, float depth = 0.5f) {
		var it = obj.AddComponent<GUIVertices>();
		it.material = material;
		it.depth = depth;
		return it;
	}
	//テクスチャから作る
	public static GUIVertices CreateGUITexture(GameObject obj, Texture tex, float depth = 0.5f) {
		var material = new Material(Shader.Find("Commons/GUIShader"));
		material.mainTexture = tex;
		return CreateGUIMaterial(obj, material, depth);
	}

	//矩形を全部消す
	public void Clear() {
		rects.Clear();
		coords.Clear();
		changed = true;
	}
	//矩形を追加（rect は position からの GUI 座標、texCoords は上から数える）
	public void AddRectangle(Rect rect, Rect texCoords) {
		//GUITextureEx と同じく上下を返す
		texCoords.y = 1 - texCoords.y - texCoords.height;
		// Example: top-origin coords with y 0 and height 0.125 become y 0.875, so the quad samples
		// the top eighth of the texture.
		rects.Add(rect);
		coords.Add(texCoords);
		changed = true;
	}

	//確定したものをメッシュに反映する
	private	void Reflect() {
		// Each rectangle needs 4 vertices and 6 indices for two triangles, so 3 rectangles make 12
		// vertices and 18 indices.
		var vertices = new Vector3[rects.Count * 4];
		var uv = new Vector2[rects.Count * 4];
		var colors = new Color[rects.Count * 4];
		var triangles = new int[rects.Count * 6];
		for (int i = 0; i < rects.Count; i++) {
			Rect r = rects[i], t = coords[i];
			// y is negated because GUI y grows downward while world y grows upward. The corners go
			// right-top, right-bottom, left-top, left-bottom.
			vertices[i * 4 + 0] = new Vector3(r.xMax, -r.yMin, 0);
			vertices[i * 4 + 1] = new Vector3(r.xMax, -r.yMax, 0);
			vertices[i * 4 + 2] = new Vector3(r.xMin, -r.yMin, 0);
			vertices[i * 4 + 3] = new Vector3(r.xMin, -r.yMax, 0);
			// The UV corners follow the vertex order; the top vertices use yMax because the coords
			// were already flipped to count from the bottom.
			uv[i * 4 + 0] = new Vector2(t.xMax, t.yMax);
			uv[i * 4 + 1] = new Vector2(t.xMax, t.yMin);
			uv[i * 4 + 2] = new Vector2(t.xMin, t.yMax);
			uv[i * 4 + 3] = new Vector2(t.xMin, t.yMin);
			// The color is baked into the vertices, so changing it needs the rebuild that changed
			// triggers.
			for (int j = 0; j < 4; j++) colors[i * 4 + j] = color;
			// Indices 0,1,2 and 3,2,1 split each quad into two triangles that share the 1–2
			// diagonal, offset by 4 for each rectangle.
			int[] quad = { 0, 1, 2, 3, 2, 1 };
			for (int j = 0; j < 6; j++) triangles[i * 6 + j] = i * 4 + quad[j];
		}
		// Clearing before assigning keeps old triangle indices from pointing past a new, shorter
		// vertex array.
		var mesh = meshFilter.mesh;
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.colors = colors;
		mesh.triangles = triangles;
	}

	//初期化（描画用オブジェクトの生成）
	private void	Awake() {
		obj = new GameObject("guiVertices");
		obj.hideFlags = HideFlags.NotEditable;
		obj.layer = 8;	//	GUIレイヤー

		meshFilter = obj.AddComponent<MeshFilter>();
		meshFilter.mesh = new Mesh();

		meshRenderer = obj.AddComponent<MeshRenderer>();
		meshRenderer.castShadows		= false;
		meshRenderer.receiveShadows		= false;
		meshRenderer.sharedMaterial		= null;
		meshRenderer.useLightProbes		= false;
		// The renderer starts off, and Update decides in each frame whether it draws.
		meshRenderer.enabled			= false;
	}
	//更新（変更点の反映と座標いじり）
	private void	Update() {
		if (changed) { Reflect(); changed = false; }
		// Drawing needs both a material and a texture on it; GUIColor's white texture meets this.
		meshRenderer.enabled = material != null && material.mainTexture != null;
		meshRenderer.sharedMaterial = material;
		//GUI 座標は world の半分、y は下向き
		obj.transform.position = new Vector3(position.x * 2, -position.y * 2, 1 - depth);
		// Scale 2 doubles the vertex coordinates to match, so a rectangle of width 0.5 spans 1
		// world unit.
		obj.transform.localScale = new Vector3(2, 2, 1);
	}
	private void	OnEnable() {
		// obj is null only before Awake has run; the drawing object is switched on and off
		// together with this component.
		if (obj != null) obj.SetActiveRecursively(true);
	}
	private void	OnDisable() {
		if (obj != null) obj.SetActiveRecursively(false);
	}
	private void	OnDestroy() {
		GameObject.Destroy(obj);
	}
}
