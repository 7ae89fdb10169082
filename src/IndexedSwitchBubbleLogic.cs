/*
 * A one-way switch whose on state is the scene user data bool under key. Each frame the stored
 * flag is compared with the cached prestate, so any change, from a hit here or from another writer
 * of the same key, plays the matching sound and swaps the surface material once. The int under key
 * + "_Count" selects a cell of a 4×4 texture grid, and the grid is hidden when that count is zero
 * or less.
 */
using UnityEngine;

public class IndexedSwitchBubbleLogic : MonoBehaviour {
	private AttackListener attackListener;
	private bool prestate;
	private Material offMaterial;
	private Material onMaterial;
	private AudioClip offClip;
	private AudioClip onClip;
	private GameObject surface;
	private GameObject indexObject;
	private TextureCell indexer;
	public string key = "Switch1";

	private void Awake () {
		offMaterial = Resources.Load<Material>("General/Bubbles/SwitchBubble/res/SwitchOffBubbleSurfaceMaterial");
		onMaterial = Resources.Load<Material>("General/Bubbles/SwitchBubble/res/SwitchOnBubbleSurfaceMaterial");
		offClip = Resources.Load<AudioClip>("General/Bubbles/SwitchBubble/res/SwitchOffSound");
		onClip = Resources.Load<AudioClip>("General/Bubbles/SwitchBubble/res/SwitchOnSound");
		ShadowCaster.Attach (gameObject);
		attackListener = AttackListener.Attach (gameObject);
		surface = transform.FindChild ("SwitchSurface").gameObject;
		indexObject = transform.FindChild ("SwitchIndex").gameObject;
		indexer = TextureCell.Attach (indexObject);
		indexer.verticalCount = 4;
		indexer.horizontalCount = 4;
		// prestate starts equal to the stored flag, so a switch that is already on at load detects
		// no change and plays no sound.
		prestate = ProgressSingleton.SceneUserData.GetBool (key);
	}

	private void Update () {
		// Only the off-to-on edge is written; this code never sets the flag back to false.
		if (attackListener.damage > 0 && !ProgressSingleton.SceneUserData.GetBool (key)) {
			ProgressSingleton.SceneUserData.SetBool(key, true);
		}
		var count = ProgressSingleton.SceneUserData.GetInt (key + "_Count");
		indexObject.SetActive (count > 0);
		indexer.index = count;
		// Example: prestate false and stored flag true plays the on clip, sets the on material and
		// makes prestate true, so the next frame sees no difference.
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
