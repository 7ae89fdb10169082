/*
 * Converts between screen spaces using a GUI space whose height is 1, whose width is the aspect
 * ratio and whose origin is the screen center. It also keeps an extra roll applied to the main
 * camera.
 */
using UnityEngine;

//	画面まわりの値
public static class GraphicsSingleton
{
	//	画面の横幅（高さを 1 として）
	public static float aspectRatio
	{
		get { return (float)Screen.width / Screen.height; }
	}

	//	side の辺から測った位置を、画面中央を原点とする位置に直す（Right, Bottom は向きが逆）
	public static Vector2 Transpose(Vector2 pos, Side2D side)
	{
		Rect r = Transpose(new Rect(pos.x, pos.y, 0, 0), side);
		return new Vector2(r.x, r.y);
	}

	public static Rect Transpose(Rect rect, Side2D side)
	{
		// Example with aspect 1.5: measuring from the right with x 0.1 and width 0.3 gives 0.75 −
		// 0.1 − 0.3 = 0.35, so the rect's right edge sits 0.1 from the screen edge.
		if ((side & Side2D.Left) != 0) rect.x = rect.x - aspectRatio / 2;
		if ((side & Side2D.Right) != 0) rect.x = aspectRatio / 2 - rect.x - rect.width;
		if ((side & Side2D.Top) != 0) rect.y = rect.y - 0.5f;
		if ((side & Side2D.Bottom) != 0) rect.y = 0.5f - rect.y - rect.height;
		return rect;
	}

	//	ワールド座標をメインカメラで GUI 座標へ（画面中央が原点、高さ 1、y は下向き）
	public static Vector2 WorldToScreen(Vector3 position)
	{
		Vector3 v = Camera.main.WorldToViewportPoint(position);
		// Viewport (1, 1), the top right, maps to (aspectRatio/2, -0.5).
		return new Vector2((v.x - 0.5f) * aspectRatio, 0.5f - v.y);
	}

	//	カメラの位置
	public static Vector3 cameraPosition
	{
		get { return Camera.main.transform.position; }
	}

	private static Quaternion mCameraDeltaRotation = Quaternion.identity;

	//	カメラに足す回転（画面を視線のまわりに回す）。前の回転を外して新しい回転をかける
	public static Quaternion cameraDeltaRotation
	{
		get { return mCameraDeltaRotation; }
		set
		{
			Camera camera = Camera.main;
			if (camera != null)
			{
				// Applying the inverse of the old delta first keeps repeated sets from piling up.
				// The stored value changes even when there is no camera.
				camera.transform.rotation = camera.transform.rotation * Quaternion.Inverse(mCameraDeltaRotation) * value;
			}
			mCameraDeltaRotation = value;
		}
	}
}
