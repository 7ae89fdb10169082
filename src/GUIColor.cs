/*
 * Builds a GUIVertices with one rectangle and a shared 1x1 white texture, so the vertex color
 * alone gives a solid block. Enabling, disabling and destroying this component does the same to
 * that GUIVertices.
 */
using UnityEngine;

//	単色の四角形（rect の x, y が中心）。白い 1 ドットを GUIVertices で引き伸ばす
public class GUIColor : MonoBehaviour {
	private static Texture2D white = null;

	//内部
	private	GUIVertices		vertices	= null;

	public Color color {
		get { return vertices.color; }
		set { vertices.color = value; }
	}

	public static GUIColor CreateGUIColor(GameObject obj, Rect rect, Color color, float depth) {
		// The white texture is created once and shared by every GUIColor.
		if (white == null) {
			white = new Texture2D(1, 1);
			white.SetPixel(0, 0, Color.white);
			white.Apply();
		}
		var it = obj.AddComponent<GUIColor>();
		it.vertices = GUIVertices.CreateGUITexture(obj, white, depth);
		// Converts the centered rect to a corner rect: x 0 with width 2 gives xMin -1.
		it.vertices.AddRectangle(new Rect(rect.x - rect.width / 2, rect.y - rect.height / 2, rect.width, rect.height), new Rect(0, 0, 1, 1));
		it.color = color;
		return it;
	}

	private void	OnEnable() {
		if (vertices != null) vertices.enabled = true;
	}
	private void	OnDisable() {
		if (vertices != null) vertices.enabled = false;
	}
	private void	OnDestroy() {
		Destroy(vertices);
	}
}
