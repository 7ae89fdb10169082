/*
 * Instantiates the splash prefab loaded from Resources at the position and destroys that instance
 * after one second.
 */
using UnityEngine;

//	アタックバブルがはじける時のしぶき（position に出して消す）
public static class AttackBubbleEffect
{
	public static void Raise(Vector3 position)
	{
		var effect = (GameObject)Object.Instantiate(Resources.Load("General/Effects/AttackBubbleEffect"), position, Quaternion.identity);
		Object.Destroy(effect, 1);
	}
}
