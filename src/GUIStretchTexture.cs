/*
 * Draws a textured, tinted quad stretched over a rectangle by driving a separate hidden GameObject
 * that holds a MeshFilter and MeshRenderer. The public setters store values and raise a flag. On
 * the next Update, Reflect pushes UVs, vertex colours and the material onto that object, and
 * Update then places and scales it from the rectangle. Enable, disable and destroy events of this
 * component are copied onto the helper object by hand, because it is not a child of this
 * GameObject.
 */
using UnityEngine;

public class GUIStretchTexture : MonoBehaviour {

	//いちいちMeshをメモリに保持するのは邪魔なので
	//使いまわすことにした
	//	今ではテクスチャの変更もしない
	//	UVをいじるだけ
	private static Mesh mesh = null;

	//内部
	private GameObject		obj;
	private MeshFilter		meshFilter;
	private MeshRenderer	meshRenderer;
	/// <summary>
	/// Every setter raises this flag, so several changes in one frame cost only one Reflect call in
	/// Update.
	/// </summary>
	private bool			changed		= false;
	/// <summary>
	/// Only the texture setter raises this flag, and it makes Reflect build a fresh material around
	/// the texture.
	/// </summary>
	private bool			texchanged	= false;

	//メンバ変数
	private Material	mMaterial = null;
	/// <summary>
	/// The centre of this rect is doubled into the transform position and its size becomes the
	/// scale. Because the quad spans -1..1, it covers 2*width by 2*height. Example: x=0, width=0.5
	/// gives centre 0.25, position 0.5 and a quad from 0 to 1.
	/// </summary>
	private Rect		mPosition = new Rect(0, 0, 0, 0);
	private Rect		mTexCoords = Rect.MinMaxRect(0, 0, 1, 1);
	private Color		mColor = Color.white;
	private float		mDepth = 0.5f;
	public Material material {
		get { return mMaterial; }
		set { mMaterial = value; changed = true; }
	}
	public Rect position {
		get { return mPosition; }
		set { mPosition = value; changed = true; }
	}
	public Rect texCoords {
		get { return mTexCoords; }
		set {
			// The stored rect is mirrored vertically: y=0 and height=0.25 are stored as y=0.75,
			// which covers 0.75..1. Passing the getter's value back into the setter mirrors it a
			// second time.
			mTexCoords = value;
			//いつも思うけど、これ上下逆なんじゃないの？
			mTexCoords.y = 1 - mTexCoords.y - mTexCoords.height;
			changed = true;
		}
	}
	public Color color {
		get { return mColor; }
		set { mColor = value; changed = true; }
	}
	public float depth {
		get { return mDepth; }
		set { mDepth = value; changed = true; }
	}
	public Texture mTexture = null;
	public Texture texture {
		get { return mTexture; }
		set { mTexture = value; changed = true; texchanged = true; }
	}

	//作成関連
	//マテリアルから作る
	public static GUIStretchTexture CreateGUIMaterial(GameObject obj, Material material, Rect position, Rect texCoords, float depth = 0.5f) {
		// AddComponent creates the component, and each setter below marks it changed, so the first
		// Update runs Reflect.
		var it = obj.AddComponent<GUIStretchTexture>();
		it.material = material;
		it.position = position;
		it.texCoords = texCoords;
		it.depth = depth;
		return it;
	}
	//テクスチャから作る
	public static GUIStretchTexture CreateGUITexture(GameObject obj, Texture tex, Rect position, Rect texCoords, float depth = 0.5f) {
		var it = obj.AddComponent<GUIStretchTexture>();
		// Setting the texture means material stays null until the first Reflect builds one, so
		// nothing is drawn before that Update.
		it.texture = tex;
		it.position = position;
		it.texCoords = texCoords;
		it.depth = depth;
		return it;
	}

	//描画準備
	//確定したものをオブジェクトに反映する
	private	void Reflect() {
		//UV座標
		meshFilter.mesh.uv = new Vector2[] {
			new Vector2(texCoords.xMax, texCoords.yMax),
			new Vector2(texCoords.xMax, texCoords.yMin),
			new Vector2(texCoords.xMin, texCoords.yMax),
			new Vector2(texCoords.xMin, texCoords.yMin),
		};
		//頂点色
		meshFilter.mesh.colors = new Color[] {
			color, color, color, color,
		};
		//新規マテリアル（テクスチャ渡してる）
		if (texchanged) {
			// This writes the field directly, so changed is not raised again. Any material set
			// through the property is replaced whenever the texture changed since the last
			// Reflect.
			mMaterial = new Material(Resources.Load<Shader>("General/res/Shaders/GameGUI"));
			mMaterial.mainTexture = mTexture;
		}
		//適応マテリアル
		meshRenderer.sharedMaterial = material;
	}

	//初期化（今回は生成したオブジェクトの必要な初期化）
	private void	Awake() {
		//レンダリング管理オブジェクトの生成
		obj = new GameObject("guiMaterial");
		// obj is a root object of its own, so it follows neither this component's transform nor
		// its active state.
		obj.hideFlags = HideFlags.NotEditable;
		obj.layer = 8;	//	GUIレイヤー

		//メッシュの生成（平面に座標いじるだけ）
		if (mesh == null) {
			// Built once and shared by every instance through sharedMesh. Reflect writes through
			// meshFilter.mesh, which Unity turns into a per-filter copy, so the shared mesh keeps
			// its empty UVs.
			mesh = new Mesh();
			// The corner order here matches the UV order in Reflect: (1,1) takes (xMax,yMax) and
			// (-1,-1) takes (xMin,yMin).
			mesh.vertices = new Vector3[]{
				new Vector3(1, 1, 0),
				new Vector3(1, -1, 0),
				new Vector3(-1, 1, 0),
				new Vector3(-1, -1, 0),
			};
			mesh.uv = new Vector2[4];
			mesh.triangles = new int[]{
				0, 1, 2,
				3, 2, 1,
			};
		}

		//メッシュフィルタの生成
		meshFilter = obj.AddComponent<MeshFilter>();
		meshFilter.sharedMesh = mesh;

		//レンダラの生成
		meshRenderer = obj.AddComponent<MeshRenderer>();
		meshRenderer.castShadows		= false;
		meshRenderer.receiveShadows		= false;
		meshRenderer.sharedMaterial		= null;
		meshRenderer.useLightProbes		= false;
		// Starts hidden; Update decides visibility once a material with a main texture exists.
		meshRenderer.enabled			= false;
	}
	//更新（変更点の反映と座標いじり）
	private void Update() {
		// Flags are cleared only after Reflect, so a texture change is still seen inside it.
		if (changed) { Reflect(); texchanged = false; changed = false; }
		obj.renderer.enabled = material != null && material.mainTexture != null;
		// The y axis is negated, so rect y grows downward on screen, and z = 1 - depth, so depth
		// 0.5 gives z 0.5.
		if (obj.renderer.enabled) {
			//座標計算
			obj.transform.position = new Vector3(position.center.x * 2, -position.center.y * 2, 1 - depth);
			obj.transform.localScale = new Vector3(position.width, position.height, 1);
		}
	}
	//生き返らすとき（隠してたオブジェクトを全部ひっくるめて表示する）
	private void	OnEnable() {
		// The helper object is not a child, so its active state is copied here.
		if (obj != null) obj.SetActiveRecursively(true);
	}
	//止める時（所有してた奴らを全部ひっくるめて隠す）
	private void	OnDisable() {
		if (obj != null) obj.SetActiveRecursively(false);
	}
	//完全に破棄する（生成した独自オブジェクトを絶対に破棄する）
	private void	OnDestroy() {
		// This destroys the mesh copy this filter owns, then the helper object.
		if (meshFilter != null) Destroy(meshFilter.mesh);
		GameObject.Destroy(obj);
	}
}
