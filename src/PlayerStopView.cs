/*
 * Shows a four-frame idle cycle at 0.2 s per frame, with the row taken from the last direction
 * received. It is visible only while the state passed to FollowState is "Stop".
 */
using UnityEngine;

public class PlayerStopView : MonoBehaviour {
	private TextureCell cell;
	private int tick = 0;
	private float timer = 0f;

	private int mDirection;
	private float mSpeed;

	void Start () {
		// TextureCell must already be on the object, because it is only looked up here and not
		// added.
		cell = gameObject.GetComponent<TextureCell>();
	}

	void Update () {
		timer += Time.deltaTime;
		if(timer > 0.2f) {
			timer = 0f;
			++tick;
			if(tick > 3) {
				tick = 0;
			}
		}
		cell.horizontalIndex = tick;
		cell.verticalIndex = mDirection;
	}

	private void FollowState(string state) {
		renderer.enabled = (state == "Stop");
	}

	private void FollowDirection(int direction) {
		mDirection = direction;
	}

	private void FollowSpeed(float speed) {
		mSpeed = speed;
	}
}
