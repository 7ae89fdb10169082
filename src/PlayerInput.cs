/*
 * Turns mouse input into player controls. The right button sets `actionBegin` on the frame it is
 * pressed and `actioning` while it is held. Dragging with the left button builds a normalized XZ
 * `direction`.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour {
	public Vector3 direction = Vector3.zero;
	public bool moving = false;
	public bool actionBegin = false;
	public bool actioning = false;

	private Vector3 startMousePos = Vector3.zero;
	private Vector3 preMousePos = Vector3.zero;
	private bool started = false;
	
	void Update () {
		actionBegin = (Input.GetMouseButtonDown(1));
		actioning = (Input.GetMouseButton(1));
		if(Input.GetMouseButtonDown(0)) {
			startMousePos = Input.mousePosition;
			preMousePos = Input.mousePosition;
			direction = Vector3.zero;
			started = false;
		}
		if(Input.GetMouseButton(0)) {
			moving = true;
			// Movement does not count as a drag until the pointer has moved more than 3 pixels
			// from where the press started.
			if(Vector3.Distance (startMousePos, Input.mousePosition) > 3.0f) {
				started = true;
			}
			if(started) {
				Vector3 movingOffset = Input.mousePosition - preMousePos;
                // Each frame's motion is normalized, added to the previous direction, and
                // renormalized, so the direction turns gradually toward recent motion. Screen y
                // maps to world z.
                direction += Vector3.Normalize(
                    new Vector3(movingOffset.x, 0.0f, movingOffset.y));
				direction.Normalize();
				preMousePos = Input.mousePosition;				
			}
		}
		else {
			moving = false;
			direction = Vector3.zero;
		}
	}

	/// <summary>
	/// Clears every output so that readers do not keep seeing a pressed or moving state after the
	/// component is disabled.
	/// </summary>
	void OnDisable() {
		moving = false;
		actionBegin = false;
		actioning = false;
		direction = Vector3.zero;
	}
}
