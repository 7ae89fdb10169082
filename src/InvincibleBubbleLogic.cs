/*
 * When hit, spawns the invincible barrier prefab at the player's position and destroys itself, so
 * it fires only once.
 */
using UnityEngine;

public class InvincibleBubbleLogic : MonoBehaviour {
	private Unifier unifier;
	private AttackListener attackListener;

	private void Awake () {
		ShadowCaster.Attach (gameObject);
		attackListener = AttackListener.Attach (gameObject);
		Sleeper.Attach (gameObject);
	}

	private void Update () {
		if(attackListener.damage > 0){
			Instantiate(Resources.Load("General/Bubbles/InvincibleBubble/InvincibleBarrier"), WorldSingleton.playerPosition, Quaternion.identity);
			Destroy(gameObject);
		}
	}
}
