/*
 * Static helpers that move the main camera, either directly through its transform or through a
 * CameraChaser added to it on first use. The camera is cached, and one is created if none is
 * tagged MainCamera.
 */
using UnityEngine;

//	メインカメラを動かす
public static class CameraSingleton
{
	private static Camera mCamera = null;

	private static Camera camera
	{
		get
		{
			// Unity's overloaded == treats a destroyed camera as null, so after a scene change the
			// camera is looked up again.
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

	//	水の中など、目の高さから
	public const CameraAngle EYELEVEL_ANGLE = CameraAngle.EyeLevel;

	private static CameraChaser chaser
	{
		get
		{
			var it = camera.GetComponent<CameraChaser>();
			return it != null ? it : camera.gameObject.AddComponent<CameraChaser>();
		}
	}

	//	今の角度から position をすぐ見る
	public static void Look(Vector3 position)
	{
		chaser.target = null;
		chaser.point = position;
		chaser.Place();
	}

	//	target を angle から追う
	public static void Chase(GameObject target, CameraAngle angle = CameraAngle.Normal)
	{
		// Unlike Look, this only sets target and angle; the chaser moves the camera in its next
		// LateUpdate and eases the pitch.
		chaser.target = target;
		chaser.angle = angle;
	}

	//	position を見たまま止まる（追っていたものが消えても）
	public static void Visit(Vector3 position)
	{
		chaser.target = null;
		chaser.point = position;
	}
}
