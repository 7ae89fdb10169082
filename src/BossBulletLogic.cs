/*
 * Homing bullet that steers toward the direction reported by an AllyListener with unlimited
 * radius, explodes on any contact and expires after ten seconds.
 */
using UnityEngine;

public class BossBulletLogic : MonoBehaviour {
	public Vector3 direction;
	
	float timer;
	AllyListener listener;
	Vector3 v = Vector3.zero;
	
	void Awake () {
		listener = AllyListener.Attach (gameObject);
		listener.radius = Mathf.Infinity;
		v = Random.onUnitSphere;
	}
	
	void Start () {
		EnemyAppearEffect.Raise (transform.position);
	}
	
	void Update () {
		// Clamping caps the speed at two units per second whatever the length of Direction.
		transform.position += Vector3.ClampMagnitude (listener.Direction, 1.0f) * Time.deltaTime * 2.0f;
		if (timer > 10.0f) {
			Destroy (gameObject);
		}
		timer += Time.deltaTime;
	}
	
	void OnCollisionStay (Collision collisionInfo) {
		ExplosionEffect.Raise (transform.position, false, true);
		Destroy (gameObject);
	}	
}
