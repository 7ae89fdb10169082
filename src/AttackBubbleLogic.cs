/*
 * A bubble holds still until it is hit, then flies away from the attack at speed and swaps to a
 * second surface material. It vanishes after period seconds, or on a collision after 0.5 s. It
 * comes back at its original position two seconds later.
 */
using UnityEngine;

public class AttackBubbleLogic : MonoBehaviour {
	private AttackListener attackListener;
	private bool activated;
	private Vector3 origin;
	private float timer = 0f;
	public float period = 3f;
	public float speed = 4f;
	private GameObject surface;

	private void Awake(){
		ShadowCaster.Attach (gameObject);
		attackListener = AttackListener.Attach (gameObject);
		surface = transform.FindChild ("AttackSurface").gameObject;
		origin = transform.position;
		// Position is frozen so the bubble hovers at origin; a hit releases it and Appear freezes
		// it again.
		rigidbody.constraints |= RigidbodyConstraints.FreezePosition;
		Sleeper.Attach (gameObject);
	}

	private void Update () {
		if(attackListener.damage > 0){
			rigidbody.constraints &= ~RigidbodyConstraints.FreezePosition;
			// A zero direction can't be normalized, so the velocity is then left as it was; the
			// minus sign sends the bubble opposite to the direction vector.
			if(attackListener.direction != Vector3.zero){
				rigidbody.velocity = -Vector3.Normalize(attackListener.direction) * speed;
			}
			surface.renderer.sharedMaterial = Resources.Load<Material>("General/Bubbles/AttackBubble/res/AttackBubbleSurfaceMaterial2");
			activated = true;
		}
		if(activated){
			timer += Time.deltaTime;
			if(timer > period){
				Disappear();
			}
		}
	}

	private void OnCollisionStay(Collision collision){
		// Contacts in the first 0.5 s after activation are ignored, so touching something at
		// launch doesn't end the flight at once.
		if (activated && timer > 0.5f) {
			Disappear();
		}
	}

	private void Disappear(){
		activated = false;
		surface.renderer.sharedMaterial = Resources.Load<Material>("General/Bubbles/AttackBubble/res/AttackBubbleSurfaceMaterial");
		AttackBubbleEffect.Raise (transform.position);
		// Appear is scheduled two seconds out and resets position, velocity, timer and the freeze.
		Invoke ("Appear", 2f);
		gameObject.SetActive (false);
	}

	private void Appear(){
		gameObject.SetActive (true);
		AppearEffect.Raise (origin);
		timer = 0f;
		transform.position = origin;
		rigidbody.velocity = Vector3.zero;
		rigidbody.constraints |= RigidbodyConstraints.FreezePosition;
	}
}
