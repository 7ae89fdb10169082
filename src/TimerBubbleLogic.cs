/*
 * A timed switch: a hit while the flag under key is false sets it, starts a countdown of period
 * seconds and enables a TimerGauge showing the time left. When the countdown drops below zero the
 * flag is cleared again. Sound and surface material follow flag changes through the cached
 * prestate, and a tick plays as whole seconds pass.
 */
using UnityEngine;

public class TimerBubbleLogic : MonoBehaviour {
	private AttackListener attackListener;
	private bool prestate;
	private Material offMaterial;
	private Material onMaterial;
	private AudioClip offClip;
	private AudioClip onClip;
	private AudioClip countClip;
	private GameObject surface;
	private float timer;
	private TimerGauge timerGauge;
	public float period = 5f;
	public string key = "Timer1";

	private void Awake () {
		offMaterial = Resources.Load<Material>("General/Bubbles/SwitchBubble/res/SwitchOffBubbleSurfaceMaterial");
		onMaterial = Resources.Load<Material>("General/Bubbles/SwitchBubble/res/SwitchOnBubbleSurfaceMaterial");
		offClip = Resources.Load<AudioClip>("General/Bubbles/SwitchBubble/res/SwitchOffSound");
		onClip = Resources.Load<AudioClip>("General/Bubbles/SwitchBubble/res/SwitchOnSound");
		countClip = Resources.Load<AudioClip>("General/Bubbles/SwitchBubble/res/TimeCountSound");
		ShadowCaster.Attach (gameObject);
		prestate = ProgressSingleton.SceneUserData.GetBool (key);
		surface = transform.FindChild ("TimerSurface").gameObject;
		attackListener = AttackListener.Attach (gameObject);
		// The gauge stays disabled until a hit starts the countdown.
		timerGauge = gameObject.AddComponent<TimerGauge>();
		timerGauge.enabled = false;
	}

	private void Update () {
		if (attackListener.damage > 0 && !ProgressSingleton.SceneUserData.GetBool (key)) {
			// While the flag is true, further hits don't restart the countdown.
			timer = period;
			timerGauge.enabled = true;
			timerGauge.maxTime = period;

			ProgressSingleton.SceneUserData.SetBool(key, true);
		}
		if (timer > 0) {
			// Ticks when this frame's decrement crosses a whole second: timer 3.01 with deltaTime
			// 0.02 has fraction 0.01 < 0.02, so it ticks. timer > 1 skips the crossing into zero.
			if(timer>1f && Time.deltaTime > timer - Mathf.FloorToInt(timer)){
				SoundSingleton.Play(countClip);
			}
			timer -= Time.deltaTime;
			timerGauge.time = timer;
			if(timer < 0){
				timerGauge.enabled = false;
				// Clearing the flag here is caught by the prestate comparison below in the same
				// frame, which plays the off sound.
				ProgressSingleton.SceneUserData.SetBool(key, false);
			}
		}
		if (ProgressSingleton.SceneUserData.GetBool (key) != prestate) {
			if (prestate) {
				SoundSingleton.Play (offClip);
				surface.renderer.sharedMaterial = offMaterial;
			} else {
				SoundSingleton.Play (onClip);
				surface.renderer.sharedMaterial = onMaterial;
			}
			prestate = !prestate;
		}
	}
}
