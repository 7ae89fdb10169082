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
			var area = playerListener.playerObject.transform.position - transform.position;
			if(area != Vector3.zero){
				area = Vector3.Normalize(area) * speed;
				playerListener.playerObject.rigidbody.velocity = area;
			}
		}
		timer -= Time.deltaTime;
	}
}
