/*
 * The block is visible and solid when the stored bool under key XOR inversive is true, and hidden
 * otherwise. It follows changes in that flag and raises appear or disappear effects.
 */
using UnityEngine;

public class SwitchBlockLogic : MonoBehaviour {
	private AttackListener attackListener;
	private bool prestate;
	public bool inversive = false;
	public string key = "Lock1";

	private void Awake () {
		prestate = ProgressSingleton.SceneUserData.GetBool (key);
		renderer.enabled = prestate ^ inversive;
		collider.enabled = prestate ^ inversive;
		Sleeper.Attach (gameObject);
	}

	private void Update () {
		if(ProgressSingleton.SceneUserData.GetBool(key) != prestate){
			if(!(prestate ^ inversive)){
				// Appearing waits while the block's bounds overlap the player's; the check repeats
				// every frame until the player leaves.
				if(renderer.bounds.Intersects(WorldSingleton.playerBounds))return;
			}
			prestate = !prestate;
			renderer.enabled = prestate ^ inversive;
			collider.enabled = prestate ^ inversive;
			if(prestate ^ inversive){
				AppearEffect.Raise(transform.position);
			}else{
				DisappearEffect.Raise(transform.position);
			}
		}
	}
}
