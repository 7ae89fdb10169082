/*
 * The warp glow is a Resources prefab copy, destroyed one second after it spawns.
 */
using UnityEngine;

//	瞬間移動した跡の光（position に出して消す）
public static class WarpEffect
{
	public static void Raise(Vector3 position)
	{
		var effect = (GameObject)Object.Instantiate(Resources.Load("General/Effects/WarpEffect"), position, Quaternion.identity);
		Object.Destroy(effect, 1);
	}
}
