/*
 * Acts both as a save point and as a scene entry. On load, if ProgressSingleton.EnterScene accepts
 * entryId, the bubble disables its collider, moves input to the player layer and spawns the prefab
 * for the saved player type here. A hit stores the scene name and entry id, saves, and calls
 * DestroyForever.
 */
using UnityEngine;

public class SaveBubbleLogic : MonoBehaviour {
	private Unifier unifier;
	private AttackListener listener;
	public int entryId = -1;
	
	private void Awake () {
		ShadowCaster.Attach (gameObject);
		unifier = Unifier.Attach (gameObject);
		listener = AttackListener.Attach (gameObject);
		// The default -1 and any other negative id remove the bubble; return skips the entry
		// logic.
		if(entryId<0){
			Destroy(gameObject);
			Debug.LogError("Bud ID!");
			return;
		}
		if(ProgressSingleton.EnterScene(entryId)){
			collider.enabled = false;
			InputSingleton.layer = InputSingleton.PLAYER_LAYER;
			// A player type other than these two spawns nothing.
			switch (ProgressSingleton.GameData.PlayerType){
			case PlayerType.Io:
				Instantiate(Resources.Load("General/Charactors/Players/Io/Io"), transform.position, Quaternion.identity);
				break;
			case PlayerType.Nao:
				Instantiate(Resources.Load("General/Charactors/Players/Nao/Nao"), transform.position, Quaternion.identity);
				break;
			}
		}
	}
	
	private void Update () {
		if(listener.damage > 0){
			SaveEffect.Raise(transform.position);
			ProgressSingleton.GameData.Scene = Application.loadedLevelName;
			ProgressSingleton.GameData.Entry = entryId;
			ProgressSingleton.Save();
			unifier.DestroyForever();
		}
	}
}
