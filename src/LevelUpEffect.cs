/*
 * Spawns the prefab, shows frame id of four side-by-side cells through TextureCell, and destroys
 * the object after one second.
 */
using UnityEngine;

//	スターを取った時の光（position に出して、id 番目のスターのコマを見せて消す）
public static class LevelUpEffect
{
	public static void Raise(Vector3 position, int id)
	{
		var effect = (GameObject)Object.Instantiate(Resources.Load("General/Effects/LevelUpEffect"), position, Quaternion.identity);
		var cell = TextureCell.Attach(effect);
		cell.horizontalCount = 4;
		cell.verticalCount = 1;
		// Nothing animates the index here, so the chosen frame stays fixed.
		cell.index = id;
		Object.Destroy(effect, 1);
	}
}
