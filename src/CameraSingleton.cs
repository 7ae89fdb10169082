using UnityEngine;

//	メインカメラを動かす
public static class CameraSingleton
{
	private static Camera mCamera = null;

	private static Camera camera
	{
		get
		{
			if (mCamera == null)
			{
				mCamera = Camera.main;
				if (mCamera == null)
				{
					var obj = new GameObject("MainCamera");
					obj.tag = "MainCamera";
					mCamera = obj.AddComponent<Camera>();
				}
			}
			return mCamera;
		}
	}

	//	eye から target を見る
	public static void Look(Vector3 eye, Vector3 target)
	{
		camera.transform.position = eye;
		camera.transform.LookAt(target);
	}

	//	今の位置から target を向く
	public static void LookAt(Vector3 target)
	{
		camera.transform.LookAt(target);
	}

	//	プレイヤーが消えた後、カメラはその場に残って position を見る
	public static void Visit(Vector3 position)
	{
		LookAt(position);
	}
}
