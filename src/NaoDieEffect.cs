/*
 * Spawns the NaoDieEffect prefab from Resources at a point and destroys the copy a second later.
 */
using UnityEngine;

//	ナオがやられた時の爆発（position に出して消す）
public static class NaoDieEffect
{
	public static void Raise(Vector3 position)
	{
		var effect = (GameObject)Object.Instantiate(Resources.Load("General/Effects/NaoDieEffect"), position, Quaternion.identity);
		Object.Destroy(effect, 1);
	}
}
