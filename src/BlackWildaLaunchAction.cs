/*
 * Fires a timed stream of homing pellets. Awake builds a fixed pool of hidden bullets parented
 * under this object. OnActivate sets the shared view to "Launch" and starts DoUpdate, which
 * releases one pooled bullet every 0.05 s and then disables this component. Each bullet runs its
 * own BulletUpdate coroutine. OnDeactivate stops every coroutine and hides the whole pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlackWildaLaunchAction : MonoBehaviour {
	const int BULLET_COUNT=20;
	ViewParameter viewParameter;
	AllyListener allyListener;
	
	List<GameObject> bullets;
	AudioClip clip;

	public Vector3 direction=Vector3.zero;
	
	private Decision Condition=Decision.RequestOccupy;
	
	void Awake() {
		viewParameter=ViewParameter.Attach(this.gameObject);
		allyListener=AllyListener.Attach(gameObject);
		bullets=new List<GameObject>(BULLET_COUNT);
		// Each launch reuses these BULLET_COUNT objects; none are created later.
		for(int i=0; i<BULLET_COUNT; i++) {
			GameObject bullet=(GameObject)Instantiate(Resources.Load("General/Charactors/Enemies/Wildas/BlackWilda/BlackWildaBullet"));
			bullets.Add(bullet);
			bullet.transform.parent=transform;
			bullet.SetActive(false);
		}
		clip=Resources.Load<AudioClip>("General/Charactors/Enemies/Wildas/res/WildaLaunchSound");
	}
	
	void OnActivate() {
		viewParameter.view="Launch";
		StartCoroutine(DoUpdate());
	}
	
	IEnumerator DoUpdate() {
		for(int i=0; i<BULLET_COUNT; i++) {
			StartCoroutine(BulletUpdate(bullets[i],direction,i));
			SoundSingleton.Play(clip,transform.position);
			// 20 bullets at 0.05 s apart take about one second, and the 2 s wait lets the last
			// ones finish their turn.
			yield return new WaitForSeconds(0.05f);
		}
		yield return new WaitForSeconds(2f);
		this.enabled=false;
	}
	
	IEnumerator BulletUpdate(GameObject obj,Vector3 direction,int i) {
		obj.SetActive(true);
		obj.transform.position=transform.position;
		// The stored direction is normalized and turned by a random rotation. A zero direction
		// gives zero velocity.
		Vector3 force=Utils.RandomRotation2D(Vector3.up)*Utils.NormalizeOrZero(direction);
		obj.rigidbody.velocity=force*5;
		yield return new WaitForSeconds(1f);
		// After one second the bullet re-aims at speed 5 toward the sensed ally, whose position is
		// an offset from this object. With no ally it keeps its first velocity.
		if(allyListener.Positive) {
			Vector3 dir=Utils.NormalizeOrZero(transform.position+allyListener.Direction-obj.transform.position);
			obj.rigidbody.velocity=dir*5;
		}
	}
	
	void OnDeactivate() {
		viewParameter.view=null;
		StopAllCoroutines();
		for(int i=0; i<BULLET_COUNT; i++) {
			bullets[i].SetActive(false);
		}
	}
}
