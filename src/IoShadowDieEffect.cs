/*
 * Spawns the explosion prefab at the position and destroys that instance one second later.
 */
using UnityEngine;

//	イオの影がやられた時の爆発（position に出して消す）
public static class IoShadowDieEffect
{
	public static void Raise(Vector3 position)
	{
		var effect = (GameObject)Object.Instantiate(Resources.Load("General/Effects/IoShadowDieEffect"), position, Quaternion.identity);
		Object.Destroy(effect, 1);
	}
}
