/*
 * Boss attack staged 60 units below the boss's start. OnActivate warps the boss there, freezes its
 * rigidbody position, moves the ally beside it, spawns four inactive barriers and plays the emit
 * clip, with timer starting at -2.4. FixedUpdate holds the boss at the staging point until timer
 * passes 0. After that it drifts the boss on sine paths while the barriers circle it in a flat
 * ring. OnDeactivate clears the position freeze flags and destroys the barriers.
 */
using UnityEngine;

public class NaoAttackAction6 : MonoBehaviour {
	Decision Condition = Decision.RequestOnce;
	GameObject barrier1;
	GameObject barrier2;
	GameObject barrier3;
	GameObject barrier4;
	AllyListener allyListener;
	ViewParameter viewParameter;
	float timer;
	Vector3 origin;
	Vector3 playerOrigin;
	
	AudioClip emitClip;
	
	void Awake () {
		allyListener = AllyListener.Attach (gameObject);
		viewParameter = ViewParameter.Attach (gameObject);
		
		origin = transform.position;
	}
	
	void OnActivate () {
		viewParameter.view = "Attack4";
		System.GC.Collect ();
		WarpEffect.Raise (transform.position);
		transform.position = origin + new Vector3(0.0f, -60.0f, 0.0f);
		rigidbody.velocity = Vector3.zero;
		// The three position-freeze flags are ORed onto the existing constraints; OnDeactivate
		// clears only these same three.
		rigidbody.constraints |= RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
		allyListener.AllyObject.transform.position = new Vector3 (0.0f, -61.0f, -8.0f);
		// The 2.4-second countdown matches the length passed with the emit sound below.
		timer = -60.0f * 40.0f / 1000.0f;
		viewParameter.view = "Action1";
		barrier1 = Instantiate (Resources.Load ("General/Charactors/Bosses/Nao/BossBarrier")) as GameObject;
		barrier1.SetActive (false);
		barrier2 = Instantiate (Resources.Load ("General/Charactors/Bosses/Nao/BossBarrier")) as GameObject;
		barrier2.SetActive (false);
		barrier3 = Instantiate (Resources.Load ("General/Charactors/Bosses/Nao/BossBarrier")) as GameObject;
		barrier3.SetActive (false);
		barrier4 = Instantiate (Resources.Load ("General/Charactors/Bosses/Nao/BossBarrier")) as GameObject;
		barrier4.SetActive (false);
		emitClip = Resources.Load<AudioClip>("General/Charactors/Bosses/Nao/res/Sounds/NaoEmitSound2");
		SoundEffect.Raise (emitClip, 60.0f * 40.0f / 1000.0f);
	}
	
	void FixedUpdate () {
		if (enabled) {
			if (timer > 0) {
				viewParameter.view = "Action1";
				// X and Z drift ±6 with periods of about 44 s and 50 s. Y bobs between 0 and 2
				// with a period of about 12.6 s.
				transform.position = origin + new Vector3(0.0f, -60.0f, 0.0f) +
						new Vector3 (Mathf.Sin (timer / 7.0f) * 6.0f,
								Mathf.Sin (timer / 2.0f - Mathf.PI / 2.0f) + 1.0f,
								Mathf.Sin (timer / 8.0f) * 6.0f);
				// The barriers sit on a radius-4 ring in the XZ plane, 90° apart, turning one
				// radian per second; barrier1 starts at +Z when timer is 0.
				barrier1.transform.position = transform.position +
						new Vector3 (Mathf.Sin (timer) * 4.0f,
								0.0f,
								Mathf.Cos (timer) * 4.0f);
				barrier2.transform.position = transform.position +
						new Vector3 (Mathf.Sin (timer + Mathf.PI / 2.0f) * 4.0f,
								0.0f,
								Mathf.Cos (timer + Mathf.PI / 2.0f) * 4.0f);
				barrier3.transform.position = transform.position +
						new Vector3 (Mathf.Sin (timer + Mathf.PI) * 4.0f,
								0.0f,
								Mathf.Cos (timer + Mathf.PI) * 4.0f);
				barrier4.transform.position = transform.position +
						new Vector3 (Mathf.Sin (timer + Mathf.PI * 3.0f / 2.0f) * 4.0f,
								0.0f,
								Mathf.Cos (timer + Mathf.PI * 3.0f / 2.0f) * 4.0f);
				barrier1.SetActive (true);
				barrier2.SetActive (true);
				barrier3.SetActive (true);
				barrier4.SetActive (true);
			} else {
				// During the countdown the boss is pinned to the staging point every physics step.
				transform.position = origin + new Vector3(0.0f, -60.0f, 0.0f);
			}
			// Inside FixedUpdate, Time.deltaTime returns the fixed step, so timer advances in
			// physics time.
			timer += Time.deltaTime;
		}
	}
	
	void OnDeactivate () {
		viewParameter.view = null;
		rigidbody.constraints &= ~(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ);
		Destroy (barrier1);
		Destroy (barrier2);
		Destroy (barrier3);
		Destroy (barrier4);
	}
}
