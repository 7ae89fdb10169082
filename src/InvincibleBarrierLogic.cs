/*
 * Follows the player for 30 seconds while keeping the player's DamageListener disabled and feeding
 * the remaining time to a TimerGauge. It swaps in its own music, and on destroy it re-enables the
 * listener and restores the earlier clip.
 */
using UnityEngine;

public class InvincibleBarrierLogic : MonoBehaviour {

	private float period = 30f;
	private float timer = 0f;
	private AudioClip preclip;
	private TimerGauge timerGauge;
	private DamageListener listener;

	private void Start () {
		timerGauge = TimerGauge.Attach(gameObject, period, period);
		listener = WorldSingleton.playerObject.GetComponentInChildren<DamageListener>();
		preclip = MusicSingleton.clip;
		MusicSingleton.clip = Resources.Load<AudioClip>("General/Bubbles/InvincibleBubble/res/InvincibleMusic");
	}

	private void Update () {
		transform.position = WorldSingleton.playerPosition;
		timerGauge.time = period - timer;
		listener.enabled = false;
		if(timer > period){
			Destroy(gameObject);
		}
		timer += Time.deltaTime;
	}

	private void OnDestroy(){
		// The listener may already be destroyed together with the player.
		if(listener != null){
			listener.enabled = true;
		}
		MusicSingleton.clip = preclip;
	}
}
