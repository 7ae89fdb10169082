/*
 * Spawns the smoke prefab at the position and destroys that instance after one second.
 */
using UnityEngine;

//	ものが消える時の煙（position に出して消す）
public static class DisappearEffect
{
	public static void Raise(Vector3 position)
	{
		var effect = (GameObject)Object.Instantiate(Resources.Load("General/Effects/DisappearEffect"), position, Quaternion.identity);
		Object.Destroy(effect, 1);
	}
}
