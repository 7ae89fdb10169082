/*
 * Creates two objects on first access: systemObject, which DontDestroyOnLoad keeps across scene
 * loads, and temporaryObject, which a scene load destroys; since a destroyed object compares equal
 * to null, the next access builds a fresh one.
 */
using UnityEngine;

//	シーンをまたいで残るオブジェクトと、シーンごとに作り直すオブジェクト
public static class SystemSingleton
{
	private static GameObject mSystemObject = null;
	private static GameObject mTemporaryObject = null;

	//	シーン遷移の待ち中
	public static bool waiting = false;
	//	遅いマシン向けの間引き
	public static bool slow = false;

	public static GameObject systemObject
	{
		get
		{
			if (mSystemObject == null)
			{
				mSystemObject = new GameObject("SystemObject");
				Object.DontDestroyOnLoad(mSystemObject);
			}
			return mSystemObject;
		}
	}

	public static GameObject temporaryObject
	{
		get
		{
			if (mTemporaryObject == null)
			{
				mTemporaryObject = new GameObject("TemporaryObject");
			}
			return mTemporaryObject;
		}
	}
}
