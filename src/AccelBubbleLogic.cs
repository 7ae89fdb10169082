/*
 * While an attack registers on the bubble, each frame sets the player's rigidbody velocity to the
 * public verocity vector. A countdown timer limits the accel sound to once per period.
 */
using UnityEngine;

public class AccelBubbleLogic : MonoBehaviour {
	private AttackListener attackListener;
	private PlayerListener playerListener;
	private AudioClip accelClip;
	private float timer;
	private float period = 1f;

	public Vector3 verocity = Vector3.zero;

	private void Awake () {
		accelClip = Resources.Load<AudioClip>("General/Bubbles/AccelBubble/res/AccelSound");
		ShadowCaster.Attach (gameObject);
		attackListener = AttackListener.Attach (gameObject);
		playerListener = PlayerListener.Attach (gameObject);
		playerListener.radius = 5f;
		Sleeper.Attach (gameObject);
	}
	
	private void Update () {
		if(attackListener.damage > 0){
			// The timer keeps counting down below zero between hits, so the first hit plays the
			// sound at once and a held hit repeats it every second.
			if(timer < 0){
				SoundSingleton.Play(accelClip, transform.position);
				timer = period;
			}
			playerListener.playerObject.rigidbody.velocity = verocity;
		}
		timer -= Time.deltaTime;
	}
}
