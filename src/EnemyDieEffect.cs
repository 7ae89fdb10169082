/*
 * Spawns the smoke prefab at the position and destroys that instance after one second.
 */
using UnityEngine;

//	敵がやられた時の煙（position に出して消す）
public static class EnemyDieEffect
{
	public static void Raise(Vector3 position)
	{
		var effect = (GameObject)Object.Instantiate(Resources.Load("General/Effects/EnemyDieEffect"), position, Quaternion.identity);
		Object.Destroy(effect, 1);
	}
}
