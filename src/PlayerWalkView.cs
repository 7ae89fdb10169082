/*
 * Shows a four-frame walk cycle whose frame interval depends on speed, with the row taken from the
 * last direction received. It is visible only while the state is "Walk". Each frame step spawns a
 * dust puff while the sprite is visible.
 */
using UnityEngine;

public class PlayerWalkView : MonoBehaviour {
	public GameObject DustPrefab;
	private TextureCell cell;
	private int tick = 0;
	private float timer = 0f;

	private int mDirection;
	private float mSpeed;

	void Start () {
		cell = gameObject.GetComponent<TextureCell>();
	}

	void Update () {
		timer += Time.deltaTime;
		// The interval goes from 0.25 s at speed 0 to 0.15 s at speed 5. For example, speed 2.5
		// gives 0.2 s, and the interval keeps shrinking above speed 5.
		if(timer > (0.15f * mSpeed / 5.0f + 0.25f * (1.0f - mSpeed / 5.0f))) {
			timer = 0f;
			++tick;
			if(tick > 3) {
				tick = 0;
			}
			if(renderer.enabled) {
				GameObject dust = (GameObject)Instantiate(DustPrefab);
				Vector3 position = transform.position;
                // The dust is placed one local-scale height below the sprite's position.
                position.y -= transform.localScale.y;
				dust.transform.position = position;
			}
		}
		cell.horizontalIndex = tick;
		cell.verticalIndex = mDirection;
	}

	private void FollowState(string state) {
		renderer.enabled = (state == "Walk");
	}

	private void FollowDirection(int direction) {
		mDirection = direction;
	}

	private void FollowSpeed(float speed) {
		mSpeed = speed;
	}
}
