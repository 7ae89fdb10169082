using UnityEngine;

//	画面まわりの値
public static class GraphicsSingleton
{
	//	画面の横幅（高さを 1 として）
	public static float aspectRatio
	{
		get { return (float)Screen.width / Screen.height; }
	}

	//	ワールド座標をメインカメラで GUI 座標へ（画面中央が原点、高さ 1、y は下向き）
	public static Vector2 WorldToScreen(Vector3 position)
	{
		Vector3 v = Camera.main.WorldToViewportPoint(position);
		return new Vector2((v.x - 0.5f) * aspectRatio, 0.5f - v.y);
	}
}
