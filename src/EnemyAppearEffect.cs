/*
 * Instantiates the prefab loaded from Resources at the position and destroys that instance one
 * second later.
 */
using UnityEngine;

//	敵が現れる時の光（position に出して消す）
public static class EnemyAppearEffect
{
	public static void Raise(Vector3 position)
	{
		var effect = (GameObject)Object.Instantiate(Resources.Load("General/Effects/EnemyAppearEffect"), position, Quaternion.identity);
		Object.Destroy(effect, 1);
	}
}
