/*
 * A two-way switch: each hit flips the flag under key, and a refraction of one second must pass
 * before another hit counts. Sound and surface material follow flag changes through the cached
 * prestate.
 */
using UnityEngine;

public class ToggleBubbleLogic : MonoBehaviour {
	private AttackListener attackListener;
	private bool prestate;
	private Material offMaterial;
	private Material onMaterial;
	private AudioClip offClip;
	private AudioClip onClip;
	private GameObject surface;
	private float timer;
	private float refraction = 1f;
	public string key = "Switch1";

	private void Awake () {
		offMaterial = Resources.Load<Material>("General/Bubbles/SwitchBubble/res/SwitchOffBubbleSurfaceMaterial");
		onMaterial = Resources.Load<Material>("General/Bubbles/SwitchBubble/res/SwitchOnBubbleSurfaceMaterial2");
		offClip = Resources.Load<AudioClip>("General/Bubbles/SwitchBubble/res/SwitchOffSound");
		onClip = Resources.Load<AudioClip>("General/Bubbles/SwitchBubble/res/SwitchOnSound");
		ShadowCaster.Attach (gameObject);
		attackListener = AttackListener.Attach (gameObject);
		surface = transform.FindChild ("SwitchSurface").gameObject;
		prestate = ProgressSingleton.SceneUserData.GetBool (key);
	}

	private void Update () {
		// timer starts at 0, not below it, so hits on the first frame are ignored. After that it
		// sinks below zero and stays there until a hit.
		if (attackListener.damage > 0 && !ProgressSingleton.SceneUserData.GetBool (key) && timer < 0) {
			timer = refraction;
			ProgressSingleton.SceneUserData.SetBool(key, true);
		}
		// The first branch has just set timer to 1, so this test fails in the same frame and the
		// flag isn't flipped straight back; the order of the two branches matters.
		if (attackListener.damage > 0 && ProgressSingleton.SceneUserData.GetBool (key) && timer < 0) {
			timer = refraction;
			ProgressSingleton.SceneUserData.SetBool(key, false);
		}
		if (timer >= 0) {
			timer -= Time.deltaTime;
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
