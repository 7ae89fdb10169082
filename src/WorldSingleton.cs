using UnityEngine;

//	世界（プレイヤーの居場所と、そのまわりの動かす範囲）
public static class WorldSingleton
{
	//	動かす範囲（プレイヤーからの縦横高さの距離）
	private const float LIMIT = 16;

	public static Vector3 playerPosition = Vector3.zero;
	public static Bounds playerBounds = new Bounds(Vector3.zero, Vector3.zero);
	public static GameObject playerObject = null;

	//	地形の見せ方
	public static StructureRenderMode structureRenderMode = StructureRenderMode.Road;

	public static bool InLimit(Bounds bounds)
	{
		return new Bounds(playerPosition, Vector3.one * LIMIT * 2).Intersects(bounds);
	}

	public static bool InLimit(Vector3 position)
	{
		return InLimit(new Bounds(position, Vector3.zero));
	}
}
