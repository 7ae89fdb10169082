/*
 * The save glow is a copy of a prefab from Resources, removed one second after it spawns.
 */
using UnityEngine;

//	セーブした時の光（position に出して消す）
public static class SaveEffect
{
	public static void Raise(Vector3 position)
	{
		var effect = (GameObject)Object.Instantiate(Resources.Load("General/Effects/SaveEffect"), position, Quaternion.identity);
		Object.Destroy(effect, 1);
	}
}
