/*
 * While the player is within radius 1, the player's velocity is set to speed along the line from
 * the bubble's centre to the player. A countdown timer limits the sound to once per period.
 */
using UnityEngine;

public class BoundBubbleLogic : MonoBehaviour {
	private AudioClip boundSound;
	private PlayerListener playerListener;
	public float speed = 8f;
	private float timer;
	private float period = 1f;

	private void Awake () {
		boundSound = Resources.Load<AudioClip>("General/Bubbles/AccelBubble/res/AccelSound");
		ShadowCaster.Attach (gameObject);
		playerListener = PlayerListener.Attach (gameObject);
		playerListener.radius = 1f;
		Sleeper.Attach (gameObject);
	}
	
	private void Update () {
		if(playerListener.Positive){
			if(timer < 0){
				SoundSingleton.Play(boundSound, transform.position);
				timer = period;
			}
			var bounce = playerListener.playerObject.transform.position - transform.position;
			// When the positions coincide there is no direction to normalize, so no push is
			// applied that frame.
			if(bounce != Vector3.zero){
				bounce = Vector3.Normalize(bounce) * speed;
				playerListener.playerObject.rigidbody.velocity = bounce;
			}
		}
		timer -= Time.deltaTime;
	}
}
