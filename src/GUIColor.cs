using UnityEngine;

//	単色の四角形（rect の x, y が中心）
public class GUIColor : MonoBehaviour {
	private static Texture2D white = null;

	//内部
	private	GameObject		obj			= null;
	private MeshFilter		meshFilter	= null;
	private	bool			changed		= false;

	//メンバ変数
	private Rect		mRect		= new Rect(0, 0, 1, 1);
	public Rect rect {
		get { return mRect; }
		set { mRect = value; changed = true; }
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

	public static GUIColor CreateGUIColor(GameObject obj, Rect rect, Color color, float depth) {
		var it = obj.AddComponent<GUIColor>();
		it.rect = rect;
		it.color = color;
		it.depth = depth;
		return it;
	}

	private void	Awake() {
		obj = new GameObject("guiColor");
		obj.hideFlags = HideFlags.NotEditable;
		obj.layer = 8;	//	GUIレイヤー

		if (white == null) {
			white = new Texture2D(1, 1);
			white.SetPixel(0, 0, Color.white);
			white.Apply();
		}

		meshFilter = obj.AddComponent<MeshFilter>();
		meshFilter.mesh = new Mesh();
		meshFilter.mesh.vertices = new Vector3[]{
			new Vector3(1, 1, 0),
			new Vector3(1, -1, 0),
			new Vector3(-1, 1, 0),
			new Vector3(-1, -1, 0),
		};
		meshFilter.mesh.uv = new Vector2[4];
		meshFilter.mesh.triangles = new int[]{
			0, 1, 2,
			3, 2, 1,
		};

		var meshRenderer = obj.AddComponent<MeshRenderer>();
		meshRenderer.castShadows	= false;
		meshRenderer.receiveShadows	= false;
		meshRenderer.useLightProbes	= false;
		meshRenderer.sharedMaterial	= new Material(Shader.Find("Commons/GUIShader"));
		meshRenderer.sharedMaterial.mainTexture = white;
	}
	private void	Update() {
		if (!changed) return;
		meshFilter.mesh.colors = new Color[] {
			color, color, color, color,
		};
		obj.transform.position = new Vector3(rect.x * 2, -rect.y * 2, 1 - depth);
		obj.transform.localScale = new Vector3(rect.width, rect.height, 1);
		changed = false;
	}
	private void	OnEnable() {
		if (obj != null) obj.SetActiveRecursively(true);
	}
	private void	OnDisable() {
		if (obj != null) obj.SetActiveRecursively(false);
	}
	private void	OnDestroy() {
		GameObject.Destroy(obj);
	}
}
