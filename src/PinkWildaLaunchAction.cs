/*
 * Sprays 20 bullets in a sweeping arc. Awake builds the pool once. DoUpdate itself activates and
 * aims one pooled bullet every 0.05 s, then waits 1 s and disables the component. OnDeactivate
 * stops the coroutine and hides the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class PinkWildaLaunchAction : MonoBehaviour {
	const int BULLET_COUNT=20;
	ViewParameter viewParameter;
	List<GameObject> bullets;
	AudioClip clip;

	public Vector3 direction=Vector3.zero;
	
	private Decision Condition=Decision.RequestOccupy;
	
	void Awake() {
		viewParameter=ViewParameter.Attach(this.gameObject);
		bullets=new List<GameObject>(BULLET_COUNT);
		for(int i=0; i<BULLET_COUNT; i++) {
			GameObject bullet=(GameObject)Instantiate(Resources.Load("General/Charactors/Enemies/Wildas/PinkWilda/PinkWildaBullet"));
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
			GameObject obj=bullets[i];
			obj.SetActive(true);
			obj.transform.position=transform.position;
			// The heading swings by 90*sin(0.3*i) degrees, and speed grows from 3 toward 6. For
			// example, i=5 gives about 90 degrees at speed 3.75. The direction is clamped to
			// length 1, so speed never exceeds the lerp value.
			Vector3 v=Quaternion.AngleAxis(90*Mathf.Sin(i*0.3f),Vector3.up)*Vector3.ClampMagnitude(direction,1f)*Mathf.Lerp(3,6,i/20f);
			obj.rigidbody.velocity=v;
			SoundSingleton.Play(clip,transform.position);
			// With 0.05 s spacing, the sweep lasts about one second.
			yield return new WaitForSeconds(0.05f);
		}
		yield return new WaitForSeconds(1f);
		this.enabled=false;
	}
	
	IEnumerator BulletUpdate(GameObject obj,Vector3 direction) {
		yield return 0;
	}
	
	void OnDeactivate() {
		viewParameter.view=null;
		StopAllCoroutines();
		for(int i=0; i<BULLET_COUNT; i++) {
			bullets[i].SetActive(false);
		}
	}
}
