/*
 * Plays a pillar effect when Raise is called, run by a coroutine that steps once per frame on a
 * shared timer reset at the start. For the first 0.5 s a floor disc spins and grows. Until 1.5 s a
 * tall body descends from above. Until 2 s both shrink to nothing, and then they are hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GeolecoLogic : MonoBehaviour
{

	GameObject body;
	GameObject floor;
	float timer = 0;

	public void Raise ()
	{
		StartCoroutine (DoUpdate ());
	}

	void Update ()
	{
		
	}

	IEnumerator DoUpdate ()
	{
		body = transform.FindChild ("GeolecoBody").gameObject;
		floor = transform.FindChild ("GeolecoFloor").gameObject;
		timer = 0;
		
		floor.SetActive (true);
		body.SetActive (false);

		while (timer < 0.5f) {
			// The trailing Euler(90,0,0) lays the floor flat, and the leading rotation spins it at
			// 360°/s about the vertical axis.
			floor.transform.rotation = Quaternion.AngleAxis (timer * 360, Vector3.up) * Quaternion.Euler (90, 0, 0);
			// The disc scale grows linearly with time, reaching about 4 at 0.5 s.
			floor.transform.localScale = Vector3.one * timer * 8;
			timer += Time.deltaTime;
			yield return 0;
		}

		body.SetActive (true);
		body.transform.localScale = new Vector3 (3, 100, 3);

		while (timer < 1.5f) {
			floor.transform.rotation = Quaternion.AngleAxis (timer * 90, Vector3.up) * Quaternion.Euler (90, 0, 0);
			// The body's height falls from 160 to 100 between 0.5 and 1.5 s. For example, timer
			// 1.0 gives 160 − 30 = 130.
			body.transform.position = transform.position + new Vector3 (0, 160 - Mathf.Clamp01 (timer - 0.5f) * 60, 0);
			timer += Time.deltaTime;
			yield return 0;
		}
		// After the loop the body snaps to a fixed 99.5, whatever the last frame's value was.
		body.transform.position = transform.position + new Vector3 (0, 99.5f, 0);

		while (timer < 2) {
			floor.transform.rotation = Quaternion.AngleAxis (timer * 360, Vector3.up) * Quaternion.Euler (90, 0, 0);
			// f goes from 1 at timer 1.5 to 0 at timer 2 (0.5 at 1.75), shrinking the body width
			// from 3 and the floor from 4. That matches the floor's size when the first phase
			// ended.
			float f = Mathf.Clamp01 (2 - timer) * 2;
			body.transform.localScale = new Vector3 (f * 3, 100, f * 3);
			floor.transform.localScale = new Vector3 (f * 4, f * 4, 1);
			timer += Time.deltaTime;
			yield return 0;
		}
		
		body.SetActive (false);
		floor.SetActive (false);
	}

}
