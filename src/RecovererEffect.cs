/*
 * Spawns a recovery orb that speeds toward the player, adds amount to the stage's life on arrival
 * and destroys itself, and also vanishes once there is no player.
 */
using UnityEngine;

//	回復の玉を落とす（プレイヤーへ飛んでいき、届くと体力を amount 回復する）
public class RecovererEffect : MonoBehaviour
{
	private float amount;
	private float speed = 0;

	public static void Raise(Vector3 position, float amount)
	{
		var obj = (GameObject)Instantiate(Resources.Load("General/Effects/RecovererEffect"), position, Quaternion.identity);
		obj.AddComponent<RecovererEffect>().amount = amount;
	}

	void Update()
	{
		GameObject player = WorldSingleton.playerObject;
		if (player == null)
		{
			Destroy(gameObject);
			return;
		}
		// Speed rises by 10 per second, so 0.5 s after spawning the orb moves at 5 units per
		// second.
		speed += 10 * Time.deltaTime;
		Vector3 to = player.transform.position - transform.position;
		if (to.magnitude <= speed * Time.deltaTime + 0.1f)
		{
			ProgressSingleton.StageData.Life += amount;
			Destroy(gameObject);
			return;
		}
		transform.position += to.normalized * speed * Time.deltaTime;
	}
}
