/*
 * Fires two diagonal streams of 20 bullets each. DoUpdate starts all 40 BulletUpdate coroutines at
 * once with staggered delays. It then plays the launch sound 40 times 0.03 s apart, waits 3 s and
 * disables the component. Each bullet appears after its delay, drifts, stops and then heads for a
 * sensed ally. OnDeactivate stops every coroutine and hides the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class OrangeWildaLaunchAction : MonoBehaviour {
	const int BULLET_COUNT=40;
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
		for(int i=0; i<BULLET_COUNT; i++) {
			GameObject bullet=(GameObject)Instantiate(Resources.Load("General/Charactors/Enemies/Wildas/OrangeWilda/OrangeWildaBullet"));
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
		// The two headings are the stored direction turned -45 and +45 degrees about the vertical
		// axis.
		Quaternion q1=Quaternion.AngleAxis(-45,Vector3.up);
		Quaternion q2=Quaternion.AngleAxis(45,Vector3.up);

		for(int i=0; i<20; i++) {
			// Even pool slots take the left heading and odd slots the right. Pair i waits 0.1*i
			// seconds, so the last pair starts 1.9 s in.
			StartCoroutine(BulletUpdate(bullets[2*i],q1*direction,0.1f*i));
			StartCoroutine(BulletUpdate(bullets[2*i+1],q2*direction,0.1f*i));
		}

		for(int i=0; i<40; i++) {
			SoundSingleton.Play(clip,transform.position);
			yield return new WaitForSeconds(0.03f);
		}
		yield return new WaitForSeconds(3f);
		this.enabled=false;
	}
	
	IEnumerator BulletUpdate(GameObject obj,Vector3 direction,float delay) {
		yield return new WaitForSeconds(delay);
		// Normalizing gives each bullet speed 1, however far away the ally was sensed.
		Vector3 dir=Utils.NormalizeOrZero(direction);
		obj.SetActive(true);
		obj.transform.position=transform.position;
		obj.rigidbody.velocity=dir;
		// Waiting 1-delay makes bullets stop about one second after the volley starts. A delay of
		// 0.5 leaves 0.5 s of travel, and delays of 1 s or more leave none.
		yield return new WaitForSeconds(1f-delay);
		obj.rigidbody.velocity=Vector3.zero;
		yield return new WaitForSeconds(0.3f);
		// After a 0.3 s pause the bullet heads for the sensed ally at speed 3. With no ally it
		// stays still.
		if(allyListener.Positive) {
			obj.rigidbody.velocity=Utils.NormalizeOrZero(allyListener.Direction+transform.position-obj.transform.position)*3;	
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
