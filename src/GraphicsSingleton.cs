using UnityEngine;

//	画面まわりの値
public static class GraphicsSingleton
{
	//	画面の横幅（高さを 1 として）
	public static float aspectRatio
	{
		get { return (float)Screen.width / Screen.height; }
	}

	//	カメラの位置
	public static Vector3 cameraPosition
	{
		get { return Camera.main.transform.position; }
	}
}
