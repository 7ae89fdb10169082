/*
 * Spawns the prefab from Resources at the given position and destroys that instance one second
 * later.
 */
using UnityEngine;

//	ものが現れる時の光（position に出して消す）
public static class AppearEffect
{
	public static void Raise(Vector3 position)
	{
		var effect = (GameObject)Object.Instantiate(Resources.Load("General/Effects/AppearEffect"), position, Quaternion.identity);
		Object.Destroy(effect, 1);
	}
}
