/*
 * On the first frame with positive attack damage, plays the pickup sound, raises a recovery effect
 * of 1 at the bubble's position and calls Unifier.DestroyForever.
 */
using UnityEngine;

public class LifeBubbleLogic : MonoBehaviour {

	private AudioClip clip;
	private Unifier unifier;
	private AttackListener attackListener;

	private void Awake () {
		clip = Resources.Load<AudioClip>("General/Bubbles/LifeBubble/res/LifeBubbleSound");
		ShadowCaster.Attach (gameObject);
		unifier = Unifier.Attach (gameObject);
		attackListener = AttackListener.Attach (gameObject);
		Sleeper.Attach (gameObject);
	}

	private void Update () {
		if(attackListener.damage > 0){
			SoundSingleton.Play(clip);
			RecovererEffect.Raise(transform.position, 1f);
			unifier.DestroyForever();
		}
	}

}
