/*
 * Circles center at radius three in the XZ plane, turning one radian per second, with its starting
 * angle offset by seed.
 */
using UnityEngine;

public class BossBullet3Logic : MonoBehaviour {
	public Vector3 center;
	public float seed;
	
	float timer;
	
	void Update () {
		transform.position = center + new Vector3 (Mathf.Cos (timer + seed), 0.0f, Mathf.Sin (timer + seed)) * 3.0f;
		timer += Time.deltaTime;
	}
}
