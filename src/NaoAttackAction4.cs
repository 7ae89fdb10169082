/*
 * Boss attack in which four barriers tumble around the boss while it drifts on slow sine paths and
 * the camera rolls over. Awake records the starting position, creates the barriers inactive and
 * loads two clips. OnActivate warps the boss back to that start, moves the ally, starts a
 * 2.4-second shake, loop sound and emit sound, and sets timer to -2.4, so the motion begins only
 * as those end. Update then drives every position and the camera roll from timer. OnDeactivate and
 * OnDestroy both reset the camera roll, and OnDeactivate also destroys the barriers.
 */
using UnityEngine;

public class NaoAttackAction4 : MonoBehaviour {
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
	AudioClip shakeClip;
	AudioClip emitClip;
	
	void Awake () {
		allyListener = AllyListener.Attach (gameObject);
		viewParameter = ViewParameter.Attach (gameObject);
		
		origin = transform.position;
		
		barrier1 = Instantiate (Resources.Load ("General/Charactors/Bosses/Nao/BossBarrier")) as GameObject;
		barrier1.SetActive (false);
		barrier2 = Instantiate (Resources.Load ("General/Charactors/Bosses/Nao/BossBarrier")) as GameObject;
		barrier2.SetActive (false);
		barrier3 = Instantiate (Resources.Load ("General/Charactors/Bosses/Nao/BossBarrier")) as GameObject;
		barrier3.SetActive (false);
		barrier4 = Instantiate (Resources.Load ("General/Charactors/Bosses/Nao/BossBarrier")) as GameObject;
		barrier4.SetActive (false);
		
		shakeClip = Resources.Load<AudioClip>("General/Charactors/Bosses/Nao/res/Sounds/ShakeSound");
		emitClip = Resources.Load<AudioClip>("General/Charactors/Bosses/Nao/res/Sounds/NaoEmitSound2");
	}
	
	void OnActivate () {
		System.GC.Collect ();
		WarpEffect.Raise (transform.position);
		transform.position = origin;
		rigidbody.velocity = Vector3.zero;
		allyListener.AllyObject.transform.position = new Vector3 (0.0f, 1.0f, -13.0f);
		// 60·40/1000 = 2.4 seconds; the shake, both sounds and the negative timer start all share
		// this length.
		CameraShakeEffect.Raise (60.0f * 40.0f / 1000.0f, 0.1f);
		LoopSoundEffect.Raise (shakeClip, 60.0f * 40.0f / 1000.0f, 0.0f);
		SoundEffect.Raise (emitClip, 60.0f * 40.0f / 1000.0f);
		timer = -60.0f * 40.0f / 1000.0f;
		viewParameter.view = "Action1";
	}
	
	void Update () {
		if (timer > 0) {
			viewParameter.view = "Action1";
			// X and Z swing ±8 around origin with periods of about 94 s and 2614 s. Y bobs between
			// 0 and 2 with a period of about 12.6 s, starting at 0 when timer is 0.
			transform.position = origin +
					new Vector3 (Mathf.Sin (timer / 15.0f) * 8.0f,
							Mathf.Sin (timer / 2.0f - Mathf.PI / 2.0f) + 1.0f,
							Mathf.Sin (timer / 416.0f) * 8.0f);
			// Each Euler angle swings within ±180° at its own rate, so q tumbles the whole barrier
			// formation.
			Quaternion q = Quaternion.Euler (new Vector3 (Mathf.Sin (timer) * 180.0f, Mathf.Sin (timer / 8.0f) * 180.0f, Mathf.Sin (timer / 9.0f) * 180.0f));
			// barrier1 sits 2 units along q·down. The other three sit 3 units out, each rotated
			// 120° from down about horizontal axes spaced 120° apart, giving a roughly tetrahedral
			// spread.
			barrier1.transform.position = transform.position +
					q * Vector3.down * 2.0f;
			barrier2.transform.position = transform.position +
					q * Quaternion.AngleAxis (360.0f / 3.0f, Vector3.right) * Vector3.down * 3.0f;
			barrier3.transform.position = transform.position +
					q * Quaternion.AngleAxis (360.0f / 3.0f, new Vector3 (-Mathf.Cos (Mathf.PI / 3.0f),
					0.0f, Mathf.Sin (Mathf.PI / 3.0f))) * Vector3.down * 3.0f;
			barrier4.transform.position = transform.position +
					q * Quaternion.AngleAxis (360.0f / 3.0f, new Vector3 (-Mathf.Cos (Mathf.PI / 3.0f),
					0.0f, -Mathf.Sin (Mathf.PI / 3.0f))) * Vector3.down * 3.0f;
			// Barriers are switched on only after they are placed, so they first appear in
			// position.
			barrier1.SetActive (true);
			barrier2.SetActive (true);
			barrier3.SetActive (true);
			barrier4.SetActive (true);
			// The roll rises from 0 to 180° over the first second after timer passes 0, then stays
			// at 180° because of the clamp.
			GraphicsSingleton.cameraDeltaRotation = Quaternion.Euler (new Vector3 (0.0f, 0.0f, Mathf.Clamp01 (timer) * 180.0f));
		}
		timer += Time.deltaTime;
	}
	
	void FixedUpdate () {
	}
	
	void OnDeactivate () {
		viewParameter.view = null;
		GraphicsSingleton.cameraDeltaRotation = Quaternion.identity;
		Destroy (barrier1);
		Destroy (barrier2);
		Destroy (barrier3);
		Destroy (barrier4);
	}
	
	/// <summary>
	/// Resetting here too keeps the camera roll from persisting if the boss is destroyed
	/// mid-attack.
	/// </summary>
	void OnDestroy () {
		GraphicsSingleton.cameraDeltaRotation = Quaternion.identity;
	}
}
