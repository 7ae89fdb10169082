/*
 * Spawns the ripple prefab copy at the given position and removes it after one second.
 */
using UnityEngine;

//	水に入った時の波紋（position に出して消す）
public static class WaterWaveEffect
{
	public static void Raise(Vector3 position)
	{
		var effect = (GameObject)Object.Instantiate(Resources.Load("General/Effects/WaterWaveEffect"), position, Quaternion.identity);
		Object.Destroy(effect, 1);
	}
}
