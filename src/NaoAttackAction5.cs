/*
 * Boss attack that fires a fan of pooled light balls. Awake preloads 40 inactive balls and a sound
 * clip. OnActivate warps the boss 7 units along Z from its start and moves the ally. Every 0.08 s,
 * Update recycles the next ball in the ring, places it 9 units ahead along Z and aims it by its
 * slot index. OnDeactivate hides the pool and OnDestroy destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class NaoAttackAction5 : MonoBehaviour {
	const int COUNT = 40;
	Decision Condition = Decision.RequestOnce;
	List<GameObject> bullets;
	AllyListener allyListener;
	ViewParameter viewParameter;
	float timer;
	Vector3 origin;
	int current;
	AudioClip clip;
	void Awake () {
		allyListener = AllyListener.Attach (gameObject);
		viewParameter = ViewParameter.Attach (gameObject);

		bullets = new List<GameObject> ();
		origin = transform.position;
		for (int i = 0; i < COUNT; i++) {
			GameObject obj = Instantiate (Resources.Load ("General/Charactors/Bosses/Nao/NaoLightBall"), transform.position + new Vector3 (0.0f, 0.0f, 5.0f), Quaternion.identity) as GameObject;
			obj.SetActive (false);
			bullets.Add (obj);
		}
		clip = Resources.Load<AudioClip>("General/Charactors/Bosses/Nao/res/Sounds/NaoEmitSound");
	}
	
	void OnActivate () {
		System.GC.Collect ();
		viewParameter.view = "Action1";
		WarpEffect.Raise (transform.position);
		transform.position = origin + new Vector3 (0.0f, 0.0f, 7.0f);
		rigidbody.velocity = Vector3.zero;
		allyListener.AllyObject.transform.position = new Vector3 (0.0f, 1.0f, -13.0f);
	}
	
	void Update () {
		if (timer > 0.08f) {
			SoundSingleton.Play (clip);
			timer = 0.0f;
			// current advances before use, so the first shot uses slot 1. Slot 39 wraps to 0,
			// reusing the oldest ball.
			current++;
			if (current >= COUNT) {
				current = 0;
			}
			GameObject obj = bullets[current];
			obj.transform.position = transform.position + new Vector3 (0.0f, 0.0f, 9.0f);
			// The angle sweeps from 150° at slot 0 down to 30° at slot 20 and back toward 150°.
			// For example, slot 10 gives |0.25-0.5|·2 = 0.5, and 0.5·120° + 30° = 90°.
			float fraction = (float)current / COUNT;
			float angle = (Mathf.Abs (fraction - 0.5f) * 2.0f) * Mathf.PI / 1.5f + Mathf.PI / 6.0f;
			// Z is always negative, so every ball heads toward -Z. X ranges from about -0.87 to
			// 0.87.
			obj.GetComponent<NaoLightBallLogic> ().direction = new Vector3 (Mathf.Cos (angle), 0.0f, -Mathf.Abs (Mathf.Sin (angle))); 
			obj.SetActive (true);
		}
		timer += Time.deltaTime;
	}
	
	void FixedUpdate () {
	}
	
	void OnDeactivate () {
		viewParameter.view = null;
		for (int i = 0; i < bullets.Count; i++) {
			if (bullets[i] != null) {
				bullets[i].SetActive (false);
			}
		}
	}
	
	void OnDestroy () {
		for (int i = 0; i < bullets.Count; i++) {
			if (bullets[i] != null) {
				Destroy (bullets[i]);
			}
		}
		bullets.Clear ();		
	}
}
