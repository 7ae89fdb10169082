/*
 * Finds the player within radius of this object by transform positions, counting a distance
 * exactly equal to radius as inside; Positive just tests that lookup for null.
 */
using UnityEngine;

//	半径 radius の中にプレイヤー（WorldSingleton.playerObject）がいるか
public class PlayerListener : MonoBehaviour
{
	public float radius = 1;

	public static PlayerListener Attach(GameObject obj)
	{
		var it = obj.GetComponent<PlayerListener>();
		return it != null ? it : obj.AddComponent<PlayerListener>();
	}

	//	半径の中のプレイヤー（いなければ null）
	public GameObject playerObject
	{
		get
		{
			GameObject player = WorldSingleton.playerObject;
			if (player == null || Vector3.Distance(player.transform.position, transform.position) > radius) return null;
			return player;
		}
	}

	public bool Positive
	{
		get { return playerObject != null; }
	}
}
