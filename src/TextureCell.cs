/*
 * Each LateUpdate shows one cell of a grid-split texture on the renderer's material by setting its
 * scale and offset, with row 0 at the texture's top, and tints it with color.
 */
using UnityEngine;

//	テクスチャを縦横に分けた 1 コマと色をレンダラーに出す
public class TextureCell : MonoBehaviour
{
	public int horizontalCount = 4;
	public int verticalCount = 4;
	public int horizontalIndex = 0;
	public int verticalIndex = 0;
	public Color color = Color.white;

	public static TextureCell Attach(GameObject obj)
	{
		var it = obj.GetComponent<TextureCell>();
		return it != null ? it : obj.AddComponent<TextureCell>();
	}

	//	左上から横に数えた通し番号
	public int index
	{
		get { return verticalIndex * horizontalCount + horizontalIndex; }
		set
		{
			// With 4 columns, index 6 gives column 2, row 1, and the getter turns that back into 1
			// * 4 + 2 = 6.
			horizontalIndex = value % horizontalCount;
			verticalIndex = value / horizontalCount;
		}
	}

	void LateUpdate()
	{
		if (renderer == null || renderer.material == null) return;
		Material material = renderer.material;
		material.mainTextureScale = new Vector2(1f / horizontalCount, 1f / verticalCount);
		material.mainTextureOffset = new Vector2((float)horizontalIndex / horizontalCount, 1 - (float)(verticalIndex + 1) / verticalCount);
		material.color = color;
	}
}
