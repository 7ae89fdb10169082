/*
 * If StageData already holds this id, the bubble removes itself on load. Otherwise a hit raises
 * the level-up effect, records the id and destroys the bubble.
 */
using UnityEngine;

public class LevelBubbleLogic : MonoBehaviour {
	private AttackListener attackListener;
	public int id = 0;
	
	private void Awake () {
		if (id == 0)Debug.LogError ("Wrong id");
		if(ProgressSingleton.StageData.HasLevel(id)){
			// Destroy takes effect at the end of the frame, so the attaches below still run.
			Destroy(gameObject);
		}
		ShadowCaster.Attach (gameObject);
		attackListener = AttackListener.Attach (gameObject);
		Sleeper.Attach (gameObject);
	}
	
	private void Update () {
		if(attackListener.damage > 0){
			LevelUpEffect.Raise(transform.position, id);
			ProgressSingleton.StageData.SetLevel(id);
			Destroy(gameObject);
		}
	}
}
