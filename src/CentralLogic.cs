/*
 * Builds the hub scene from saved progress: Awake shows stage gauges and doors, picks the start
 * entry for the stage just left and, after a clear, plays effects and tells that stage's gauge
 * which parts to animate; Start swaps the background when a penalty is set.
 */
using UnityEngine;

public class CentralLogic : MonoBehaviour {
	
	public GameObject[] startEntries;
	public GameObject[] particles;
	public GameObject[] startGauges;
	public GameObject[] startDoors;
	public GameObject[] startDoorsCleared;

	void Awake () {
		// Stage i uses index i-1; an uncleared stage opens only if it is stage 1 or follows a
		// cleared one, so with stages 1–2 cleared, stage 3 opens and 4–6 stay hidden.
		for (int i = 1; i <= 6; i++) {
			if (ProgressSingleton.GameData.Cleared(i)) {
				startGauges [i - 1].SetActive (true);
				startDoorsCleared [i - 1].SetActive (true);
			} else if (i == 1 || ProgressSingleton.GameData.Cleared(i-1)){
				startGauges [i - 1].SetActive (true);
				startDoors [i - 1].SetActive (true);
			}
		}
		if (ProgressSingleton.GameData.Cleared(6)) {
			startDoors [6].SetActive (true);
		}

		ExitInfo info = ProgressSingleton.exitInfo;
		if (info == null) {
			startEntries [0].SetActive (true);
		} else {
			// Cleared and saved at once so this exit is handled only once; a later load of the
			// scene falls back to entry 0.
			ProgressSingleton.exitInfo = null;
			ProgressSingleton.Save();
			startEntries [info.Stage].SetActive (true);
			if (info.Stage > 0 && info.State == ExitState.Cleared) {
				if (info.Cleared && info.Stage < 7) {
					particles [info.Stage].SetActive (true);
					SoundSingleton.Play ("Specific/Scenes/CentralScene/res/NextStageSound");
				}
				if (info.TimeRecorded) {
					startGauges [info.Stage - 1].SendMessage("EngaugeTime");
				}
				if (info.LevelRecorded1) {
					startGauges [info.Stage - 1].SendMessage("EngaugeStar1");
				}
				if (info.LevelRecorded2) {
					startGauges [info.Stage - 1].SendMessage("EngaugeStar2");
				}
				if (info.LevelRecorded3) {
					startGauges [info.Stage - 1].SendMessage("EngaugeStar3");
				}
			}
		}
	}

	void Start () {
		if (ProgressSingleton.GameData.Penalty) {
			gameObject.GetComponent<GameBackground> ().material = Resources.Load<Material> ("Specific/Scenes/CentralScene/res/StartBackMaterial2");
		}
	}
}
