/*
 * Boss attack that drops pooled objects around the ally. Awake preloads 20 inactive instances and
 * a shake clip. OnActivate warps the boss 9 units along Z, moves the ally, starts a looping sound
 * and sets timer to -1 for a one-second wait. After that, Update re-places the next pooled object
 * every 0.15 s and calls its Raise. OnDeactivate stops the loop and OnDestroy destroys the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class NaoAttackAction7 : MonoBehaviour {
	const int GEOLECO_COUNT = 20;
	Decision Condition = Decision.RequestOnce;
	AllyListener allyListener;
	ViewParameter viewParameter;
	Vector3 origin;
	float timer;
	List<GameObject> objs;
	int current;
	AudioClip clip;
	void Awake () {
		allyListener = AllyListener.Attach (gameObject);
		// The radius of 100 is set in Awake, before any Direction is read.
		allyListener.radius = 100.0f;
		viewParameter = ViewParameter.Attach (gameObject);
		origin = transform.position;
		this.objs = new List<GameObject> ();
		for (int i = 0; i < GEOLECO_COUNT; i++) {
			GameObject obj = Instantiate (Resources.Load<GameObject>("General/Charactors/Bosses/Nao/Geoleco")) as GameObject;
			obj.SetActive (false);
			this.objs.Add (obj);
		}
		clip = Resources.Load<AudioClip>("General/Charactors/Bosses/Nao/res/Sounds/ShakeSound");
	}
	
	void OnActivate () {
		System.GC.Collect ();
		WarpEffect.Raise (transform.position);
		transform.position = origin + new Vector3 (0.0f, 0.0f, 9.0f);
		rigidbody.velocity = Vector3.zero;
		allyListener.AllyObject.transform.position = new Vector3 (0.0f, 1.0f, -14.0f);
		viewParameter.view = "Action1";
		timer = -1.0f;
		SoundSingleton.StartLoop (clip);
	}
	
	void Update () {
		viewParameter.view = "Action1";
		if (timer > 0.15f) {
			// The ring index wraps from 19 to 0, reusing the oldest object.
			current++;
			if (current >= GEOLECO_COUNT) {
				current = 0;
			}
			// Each drop lands in a radius-8 disc around transform plus Direction, shifted 4 units
			// along +Z, at a fixed height of 1.
			Vector2 v = Random.insideUnitCircle;
			Vector3 position = transform.position + allyListener.Direction +
					new Vector3 (v.x, 0.0f, v.y + 0.5f) * 8.0f;
			position.y = 1.0f;
			objs [current].transform.position = position;
			objs [current].SetActive (true);
			objs [current].GetComponent<GeolecoLogic>().Raise ();
			timer = 0.0f;
		}
		timer += Time.deltaTime;
   	}
	
	void FixedUpdate () {
		
		
	}
	
	void OnDeactivate () {
		viewParameter.view = null;
		SoundSingleton.StopLoop ();
	}
	
	void OnDestroy () {
		foreach (GameObject obj in objs) {
			Destroy (obj);
		}
	}
}
