/*
 * Fires two rings of 13 bullets. DoUpdate launches bullets 0–12 at once, spread around the
 * vertical axis, and plays 13 sounds 0.03 s apart. After a 0.2 s pause it launches bullets 13–25
 * and plays the sounds again. It then waits 3 s and disables the component. Each bullet's
 * BulletUpdate swerves it twice, and OnDeactivate stops all coroutines and hides the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GreenWildaLaunchAction : MonoBehaviour {
	const int BULLET_COUNT=26;
	ViewParameter viewParameter;
	List<GameObject> bullets;
	AudioClip clip;

	public Vector3 direction=Vector3.zero;
	
	private Decision Condition=Decision.RequestOccupy;
	
	void Awake() {
		viewParameter=ViewParameter.Attach(this.gameObject);
		bullets=new List<GameObject>(BULLET_COUNT);
		for(int i=0; i<BULLET_COUNT; i++) {
			GameObject bullet=(GameObject)Instantiate(Resources.Load("General/Charactors/Enemies/Wildas/GreenWilda/GreenWildaBullet"));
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
		for(int i=0; i<13; i++) {
			// Bullet i turns by 360*i/13 degrees, so neighbours sit about 27.7 degrees apart.
			// Clamping the direction to length 1 caps bullet speed at 2.
			Vector3 v=Quaternion.AngleAxis(360f*i/13,Vector3.up)*Vector3.ClampMagnitude(direction,1f);
			StartCoroutine(BulletUpdate(bullets[i],v));
			
		}
		for(int i=0; i<13; i++) {
			SoundSingleton.Play(clip,transform.position);
			yield return new WaitForSeconds(0.03f);
		}
		yield return new WaitForSeconds(0.2f);	
		for(int i=13; i<BULLET_COUNT; i++) {
			// Here i runs 13 to 25, so the angle passes 360 and this ring repeats the first ring's
			// headings. For example, bullet 13 at 360 degrees matches bullet 0.
			Vector3 v=Quaternion.AngleAxis(360f*i/13,Vector3.up)*Vector3.ClampMagnitude(direction,1f);
			StartCoroutine(BulletUpdate(bullets[i],v));
		}

		for(int i=0; i<13; i++) {
			SoundSingleton.Play(clip,transform.position);
			yield return new WaitForSeconds(0.03f);
		}
		yield return new WaitForSeconds(3f);
		this.enabled=false;
	}
	
	IEnumerator BulletUpdate(GameObject obj,Vector3 direction) {
		float timer=0f;
		obj.SetActive(true);
		obj.transform.position=transform.position;
		obj.rigidbody.velocity=direction*2;
		yield return new WaitForSeconds(1f);
		// After 1 s the heading turns -45 degrees from the launch direction, and a second later
		// +45 degrees. The second change therefore swings the bullet 90 degrees.
		obj.rigidbody.velocity=Quaternion.AngleAxis(-45,Vector3.up)*direction*2;
		yield return new WaitForSeconds(1f);
		obj.rigidbody.velocity=Quaternion.AngleAxis(45,Vector3.up)*direction*2;
	}
	
	void OnDeactivate() {
		viewParameter.view=null;
		StopAllCoroutines();
		for(int i=0; i<BULLET_COUNT; i++) {
			bullets[i].SetActive(false);
		}
	}
}
