/*
 * Boss attack that spawns four eyeballs and then runs a Switcher state machine over three
 * handlers. On activation the boss warps fourteen units along Z from its starting spot, the ally
 * is moved, and Action0 starts; after ten seconds Action0 hands over to Action2. Action2 warps
 * repeatedly by a random 2.5 to 3.5 units. After full warps it picks a new beat and full, and with
 * a one-in-six chance runs Action1, a slowed lunge ending in an expanding barrier, which then
 * returns to Action2. OnDeactivate undoes the view, listener and scale changes and destroys the
 * Switcher and the eyeballs.
 */
using UnityEngine;
using System.Collections.Generic;

public class NaoAttackAction3 : MonoBehaviour {
	Decision Condition = Decision.RequestOnce;
	List<GameObject> bullets;
	AllyListener allyListener;
	AttackListener attackListener;
	ViewParameter viewParameter;
	ScaleParameter scaleParameter;
	DamageEmitter damageEmitter;
	
	/// <summary>
	/// Warps per Action2 cycle: 4 at start, later 2^(beat+2), so always 4, 8, 16 or 32.
	/// </summary>
	int full = 4;
	
	// Action2: 入れ替わる
	// Action1: 1回前後動
	// Action0 -> Action2

	bool attack;
	float timer;
	GameObject child;
	GameObject particle;
	TextureCell cell;
	GUITextureEx tex;
	
	Switcher switcher;
	/// <summary>
	/// Captured once in Awake; every warp made by OnActivate is relative to this point.
	/// </summary>
	Vector3 origin;
	
	/// <summary>
	/// beat stays in 0..3 and decides full; count counts the warps made in the current cycle.
	/// </summary>
	int beat;
	int count;
	
	/// <summary>
	/// Each eyeball gets its index 0 to 3 and is kept in bullets so OnDeactivate can destroy it.
	/// </summary>
	void Generate () {
		for (int i = 0; i < 4; i++) {
			GameObject bullet = Instantiate (Resources.Load ("General/Charactors/Bosses/Nao/NaoEyeBall"), origin, Quaternion.identity) as GameObject;
			NaoEyeBallLogic logic = bullet.GetComponent<NaoEyeBallLogic>();
			logic.index = i;
			bullets.Add (bullet);
		}
	}
	
	void Awake () {
		allyListener = AllyListener.Attach (gameObject);
		attackListener = AttackListener.Attach (gameObject);
		viewParameter = ViewParameter.Attach (gameObject);
		scaleParameter = ScaleParameter.Attach (gameObject);
		// The barrier child and the particle system start inactive; only Action1 turns them on.
		child = transform.FindChild ("NaoBarrierView").gameObject;
		child.SetActiveRecursively (false);
		damageEmitter = child.GetComponent<DamageEmitter> ();
		particle = transform.FindChild ("Particle System").gameObject;
		particle.SetActiveRecursively (false);
		cell = TextureCell.Attach (child);
		cell.verticalCount = 1;
		cell.horizontalCount = 1;
		bullets = new List<GameObject> ();
		origin = transform.position;
	}
	
	void OnActivate () {
		System.GC.Collect ();
		System.GC.Collect ();
		viewParameter.view = "Action1";
		WarpEffect.Raise (transform.position);
		transform.position = origin + new Vector3 (0.0f, 0.0f, 14.0f);
		rigidbody.velocity = Vector3.zero;
		allyListener.AllyObject.transform.position = new Vector3 (0.0f, 1.0f, -13.0f);
		Generate ();
		// A new Switcher is added on each activation and destroyed in OnDeactivate, and all three
		// handlers are registered before the first Switch.
		switcher = gameObject.AddComponent<Switcher> ();
		switcher.Add ("Action0", Action0);
		switcher.Add ("Action1", Action1);
		switcher.Add ("Action2", Action2);
		switcher.Switch("Action0");
	}
	
	/// 擬態
	void Action0 (SwitcherEvent e, float t) {
		switch (e) {
		case SwitcherEvent.Activate:
			viewParameter.view = "Action1";
			break;
		case SwitcherEvent.Update:
			if (t > 10.0f) {
				switcher.Switch ("Action2");
			}
			break;
		case SwitcherEvent.Deactivate:
			NaoWarpEffect.Raise (transform.position);
			break;
		}
	}
	
	/// 前後動
	void Action1 (SwitcherEvent e, float t) {
		switch (e) {
		case SwitcherEvent.Activate:
			child.SetActiveRecursively (false);
			attackListener.enabled = true;
			// The lunge target is transform plus Direction, offset 1.8 units toward a random angle
			// on the XZ circle.
			float th = Random.Range (0.0f, Mathf.PI * 2.0f);
			rigidbody.MovePosition (transform.position + allyListener.Direction +
					new Vector3 (Mathf.Cos (th), 0.0f, Mathf.Sin (th)) * 1.8f);
			viewParameter.view = "Action";
			particle.particleSystem.Stop();
			particle.particleSystem.Clear();
			particle.particleSystem.Play();
			particle.SetActive (true);
			// The slowed 0.3 time scale lasts only for the 0.6-second windup before the barrier
			// appears.
			scaleParameter.timeScale = 0.3f;
			break;
		case SwitcherEvent.Update:
			if (t > 0.6f) {
				scaleParameter.timeScale = 1.0f;
				viewParameter.view = "Attack1";
				attackListener.enabled = false;
				child.SetActive (true);
				particle.SetActive (false);
				// u runs from 0.1 at t=0.6 to 1 at t=1.5. The barrier fades from 0.9 grey to
				// black, and its scale grows as 4·u^0.1, for example about 3.2 at u=0.1 and 4 at
				// u=1.
				float u = Mathf.Clamp01 (t - 0.5f);
				cell.color = new Color (1.0f - u, 1.0f - u, 1.0f - u, 0.0f);
				child.transform.localScale = Vector3.one * 4.0f * Mathf.Pow (u, 0.1f);
			}
			// After the ally is Damaged the barrier stops dealing damage for the rest of this
			// attack; OnDeactivate turns the emitter back on.
			if (allyListener.State == AllyState.Damaged) {
				damageEmitter.enabled = false;
			}
			if (t > 1.6f) {
				switcher.Switch ("Action2");
			}
			break;
		case SwitcherEvent.Deactivate:
			attackListener.enabled = true;
			child.SetActiveRecursively (false);
			NaoWarpEffect.Raise (transform.position);
			break;
		}
	}
	
	/// 入れ替わる
	void Action2 (SwitcherEvent e, float t) {
		switch (e) {
		case SwitcherEvent.Activate:
			float th = Random.Range (0.0f, Mathf.PI * 2.0f);
			Vector3 v = Random.Range (2.5f, 3.5f) * new Vector3 (Mathf.Cos (th), 0.0f, Mathf.Sin (th));
			rigidbody.MovePosition (transform.position + allyListener.Direction + v);
			viewParameter.view = "Warp";
			// count reaches full only if each Switch from Action2 to itself raises Activate here
			// again.
			count++;
			break;
		case SwitcherEvent.Update:
			// Dwell per warp is 1.6/full seconds, for example 0.4 s at full=4 or 0.05 s at
			// full=32, so a whole cycle takes about 1.6 s.
			if (t > 1.6f / full) {
				if (count == full) {
					count = 0;
					// beat moves ahead by 1 or 2, wrapping at 4. For example, beat 3 plus 2 gives
					// 1, so full becomes 2^3 = 8.
					beat = (beat + Random.Range (1, 3)) % 4;
					full = Mathf.RoundToInt (Mathf.Pow (2.0f, beat + 2.0f));
					// Random.Range(0, 6) yields 0 to 5, so Action1 follows a finished cycle one
					// time in six.
					if (Random.Range (0, 6) == 0) {
						switcher.Switch ("Action1");
					}
					else {
						switcher.Switch ("Action2");
					}
				}
				else {
					switcher.Switch ("Action2");
				}
			}
			break;
		case SwitcherEvent.Deactivate:
			NaoWarpEffect.Raise (transform.position);
			break;
		}
	}
	
	void OnDeactivate () {
		child.SetActive (false);
		damageEmitter.enabled = true;
		particle.SetActive (false);
		attackListener.enabled = true;
		viewParameter.view = null;
		scaleParameter.timeScale = 1.0f;
		Destroy (switcher);
		// The null check skips eyeballs that were already destroyed elsewhere.
		for (int i = 0; i < bullets.Count; i++) {
			if (bullets[i] != null) {
				Destroy (bullets[i]);
			}
		}
	}
}
