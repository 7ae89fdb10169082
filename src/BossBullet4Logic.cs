/*
 * Flies along direction, scaled by eight per second, and destroys itself after eight seconds.
 */
using UnityEngine;

public class BossBullet4Logic : MonoBehaviour {
	public Vector3 direction;
	
	float timer;
	
	void Update () {
		transform.position += direction * Time.deltaTime * 8.0f;
		if (timer > 8.0f) {
			Destroy (gameObject);
		}
		timer += Time.deltaTime;
	}
}
