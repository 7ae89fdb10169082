/*
 * Makes an eyeball that swarms around the ally and takes turns firing a beam with its siblings. A
 * coroutine started in Awake loops through 2 s of movement and then 1.2 s still. FixedUpdate reads
 * the shared `moving` flag: while set, it faces the ally and pushes toward a point beside it;
 * otherwise it pins the velocity to zero. On cycles where the count matches `index`, the still
 * phase becomes a 0.7 s red charge with the line shown, then a 0.5 s beam.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NaoEyeBallLogic : MonoBehaviour
{

	AllyListener listener;
	TextureCell cell;
	LineRenderer lineRenderer;

	float timer;

	enum State
	{
		Moving,
		Waiting,
		Beaming
	}

	GameObject beam;
	public int index = 0;

	bool moving = false;

	AudioClip chargeClip;
	AudioClip beamClip;

	// Use this for initialization
	void Awake ()
	{
		listener = AllyListener.Attach (gameObject);
		listener.radius = 40;

		beam = transform.Find ("NaoEyeBallBeam").gameObject;
		beam.SetActive (false);

		cell = TextureCell.Attach (transform.Find ("NaoEyeBallSurface").gameObject);
		lineRenderer = gameObject.GetComponent<LineRenderer> ();
		lineRenderer.enabled = false;

		chargeClip = Resources.Load<AudioClip> ("General/Charactors/Bosses/Nao/res/Sounds/NaoEyeBallCharge");
		beamClip = Resources.Load<AudioClip> ("General/Charactors/Bosses/Nao/res/Sounds/NaoEyeBallBeam");

		StartCoroutine (DoUpdate ());
	}
	
	/// <summary>
	/// Picks one of four cube corners that alternate sign pairs, so they form a tetrahedron, and
	/// rotates it by angles that grow with timer. Any index outside 0 to 3 gives the zero vector,
	/// so no offset.
	/// </summary>
	Vector3 GetTargetPos (int i)
	{
		Vector3 vec = Vector3.zero;
		switch (i) {
		case 0:
			vec = new Vector3 (1, 1, 1);
			break;
		case 1:
			vec = new Vector3 (1, -1, -1);
			break;
		case 2:
			vec = new Vector3 (-1, 1, -1);
			break;
		case 3:
			vec = new Vector3 (-1, -1, 1);
			break;
		}
		const float widthAngVel = 180;
		const float heightAngVel = 20;
		// The timer advances only while moving, so the pattern freezes during charge and beam.
		Quaternion rot = Quaternion.Euler (widthAngVel * timer, heightAngVel * timer, 0.0f);
		return rot * vec;
	}

	IEnumerator DoUpdate ()
	{
		int count = 0;

		while (true) {
			
			moving = true;
			yield return new WaitForSeconds (2);
			moving = false;

			count ++;
			// The count is incremented first, so index 1 fires after the first move, index 2 after
			// the second, and index 0 after the fourth.
			if (count % 4 == index) {
				SoundSingleton.Play (chargeClip);
				cell.color = Color.red;
				lineRenderer.enabled = true;
				yield return new WaitForSeconds (0.7f);
				SoundSingleton.Play (beamClip);
				beam.SetActive (true);
				lineRenderer.enabled = false;
				yield return new WaitForSeconds (0.5f);
			} else {
				yield return new WaitForSeconds (1.2f);
			}
			cell.color = Color.white;
			beam.SetActive (false);
		}
	}

	void FixedUpdate ()
	{
		if (moving) {
			transform.rotation = Quaternion.LookRotation (listener.Direction);
			// Each corner vector has length √3, so the eye aims about 2.6 units off the ally.
			Vector3 target = listener.Direction + GetTargetPos (index) * 1.5f;
			Vector3 velocity = Vector3.Normalize (target);
			// A constant thrust of 50 works against a drag of v·|v|/mass, so speed levels off near
			// √(50·mass). For example, that is about 7.1 for a mass of 1.
			rigidbody.AddForce (velocity * 50 - rigidbody.velocity * rigidbody.velocity.magnitude / rigidbody.mass);
			timer += Time.deltaTime;
		} else {
			rigidbody.velocity = Vector3.zero;
		}
	}

}
