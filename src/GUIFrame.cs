/*
 * Draws one textured quad as a screen overlay on a hidden GameObject that this component creates
 * in Awake and destroys with itself. Each property setter only stores its value and raises
 * changed. The next Update then calls Reflect to push UVs, colour and material into the mesh, and
 * places and scales the quad from position, depth, size and the texture's pixel aspect. The quad
 * is shown only while the material and its main texture are both set.
 */
using UnityEngine;

/// <summary>
/// GUI枠
/// </summary>
public class GUIFrame : 
	MonoBehaviour
{
	// プロパティ
	public Material material { get { return mMaterial; } set { mMaterial = value; changed = true; } }
	public Vector2 position { get { return mPosition; } set { mPosition = value; changed = true; } }
	public float size { get { return mSize; } set { mSize = value; changed = true; } }
	public float frameWidth { get { return mFrameWidth; } set { mFrameWidth = value; changed = true; } }
	/// <summary>
	/// The setter flips the rect vertically, so callers pass top-down coordinates and bottom-up UVs
	/// are stored: y 0 with height 0.25 becomes y 0.75.
	/// </summary>
	public Rect texCoords { get { return mTexCoords; } set { mTexCoords = value; mTexCoords.y = 1f - mTexCoords.y - mTexCoords.height; changed = true; } }
	public Color color { get { return mColor; } set { mColor = value; changed = true; } }
	public float depth { get { return mDepth; } set { mDepth = value; changed = true; } }
	/// <summary>
	/// A texture also raises texchanged, which makes Reflect build a fresh material around it in
	/// place of any material already set.
	/// </summary>
	public Texture texture { get { return mTexture; } set { mTexture = value; changed = true; texchanged = true; } }

	// メンバ変数
	private GameObject obj;
	private MeshFilter meshFilter;
	private MeshRenderer meshRenderer;
	private bool changed = false;
	private bool texchanged = false;

	private Material mMaterial = null;
	public Texture mTexture = null;
	private Vector2 mPosition = Vector2.zero;
	private float mSize = 0.5f;
	private float mFrameWidth = 0.5f;
	private Rect mTexCoords = Rect.MinMaxRect(0f, 0f, 1f, 1f);
	private Color mColor = Color.white;
	private float mDepth = 0.5f;

	// オブジェクトへGUIMaterialを追加して取得
	public static GUIFrame CreateGUIMaterial(GameObject obj, Material material, Vector2 position, float size, Rect texCoords, float depth = 0.5f)
	{
		GUIFrame comp = obj.AddComponent<GUIFrame>();
		comp.material 	= material;
		comp.position 	= position;
		comp.size		= size;
		comp.texCoords	= texCoords;
		comp.depth		= depth;
		return comp;
	}
	public static GUIFrame CreateGUITexture(GameObject obj, Texture tex, Vector2 position, float size, Rect texCoords, float depth = 0.5f)
	{
		GUIFrame comp = obj.AddComponent<GUIFrame>();
		comp.texture = tex;
		comp.position 	= position;
		comp.size		= size;
		comp.texCoords	= texCoords;
		comp.depth		= depth;
		return comp;
	}

	/// <summary>
	/// One quad mesh shared by every GUIFrame and built by the first Awake.
	/// </summary>
	private static Mesh mesh = null;

	// GUIの反映
	void Reflect()
	{
		// UVの設定
		meshFilter.mesh.uv = new Vector2[4]{
			new Vector2(texCoords.xMax, texCoords.yMax),
			new Vector2(texCoords.xMax, texCoords.yMin), 
			new Vector2(texCoords.xMin, texCoords.yMax),
			new Vector2(texCoords.xMin, texCoords.yMin),
		};
		// 色の設定
		meshFilter.mesh.colors = new Color[4] {color, color, color, color};
		// Reading meshFilter.mesh above gives this renderer its own copy of the shared quad, so
		// its UVs and colours stay per instance.
		if (texchanged) {
			mMaterial = new Material(Resources.Load<Shader>("General/res/Shaders/GameGUI"));
			mMaterial.mainTexture = mTexture;
		}

		// マテリアルの設定
		meshRenderer.sharedMaterial = material;
	}

	// 描画用オブジェクトを生成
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
			// The vertices span -1..1, so at scale 1 the quad is two units wide and tall, and
			// triangles 0,1,2 and 3,2,1 cover it.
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
	}

	// 毎フレーム更新処理
	void Update()
	{
		// 情報に変更がある場合反映
		if (changed) {
			Reflect();
			texchanged = false;
			// Both flags are cleared only after Reflect, so several property writes in one frame
			// cost a single rebuild.
			changed = false;
		}
		
		// 使用可能条件を満たしている場合は表示
		obj.GetComponent<Renderer>().enabled = (material != null && material.mainTexture != null);
		// Position runs 0..1: x maps to -aspect..+aspect, y maps to +1..-1 so that 0 is the top,
		// and z is 1 - depth. Position (0.5, 0.5) lands at the origin.
		if (obj.GetComponent<Renderer>().enabled) {
			// sx/sy is the pixel ratio of the sampled region, which keeps it undistorted. A
			// 256x128 texture with full coords gives an x scale of 2·size and a y scale of size.
			float sx = material.mainTexture.width  * texCoords.width;
			float sy = material.mainTexture.height * texCoords.height;
			// 座標の設定
			obj.transform.position = new Vector3(
				(position.x * 2 - 1) * GraphicsSingleton.aspectRatio,
				1 - position.y * 2,
				1 - depth
				);
			// 大きさの設定
			obj.transform.localScale = new Vector3(sx / sy, 1, 1) * size;
		}
	}

	// アクティブ
	void OnEnable()
	{
		if (obj != null) {
			// 描画設定
			obj.SetActiveRecursively(true);
		}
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
		// The drawing object is its own GameObject rather than a child, so it is destroyed
		// explicitly.
		Destroy(obj);
	}
}
