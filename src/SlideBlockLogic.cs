/*
 * A pushable block moves one grid cell at a time and keeps its current cell locked in
 * WorldSingleton. In Stop it frees an axis only when both neighbouring cells on that axis are
 * lockable. A push past 0.05 picks Front, Back, Left or Right, and pushing past 0.3 switches to
 * Move. Move and Interpolate then alternate cell by cell until the next cell can't be locked.
 */
using UnityEngine;

public class SlideBlockLogic : MonoBehaviour {
	private enum PushState {
		Move,
		Interpolate,
		Stop,
		Front,
		Back,
		Right,
		Left,
	};

	private const float SPEED = 7f;
	/// <summary>
	/// The cell the block holds; movement is measured from it.
	/// </summary>
	private IntVector3 origin;
	private IntVector3 direction;
	private PushState state = PushState.Stop;
	
	private void Start(){
		origin = IntVector3.Round (transform.position);
		rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
		WorldSingleton.Lock (origin);
	}

	private void FixedUpdate () {
		var movement = transform.position - origin;
		// assist scales with displacement, e.g. 0.3 units off gives 0.006, so the pull back grows
		// as the push goes on.
		var assist = movement.magnitude * 0.02f;

		switch (state) {
		case PushState.Interpolate:
			var toOrigin = origin - transform.position;
			// Within about 0.032 units (squared 0.001) the step counts as done, and Move tries the
			// next cell in the same direction.
			if (toOrigin.sqrMagnitude < 0.001f) {
				state = PushState.Move;
			} else {
				// Steps are capped at SPEED·deltaTime, e.g. 0.14 units at a 0.02 s step, so the
				// glide never overshoots.
				transform.position += Vector3.ClampMagnitude (toOrigin, SPEED * Time.deltaTime);
			}
			break;
		case PushState.Move:
			var position = origin + direction;
			// On success the old cell is released; on failure the block snaps onto its current
			// cell and stops.
			if (WorldSingleton.Lock(position)){
				WorldSingleton.Unlock(origin);
				origin = position;
				state = PushState.Interpolate;
			}else{
				transform.position = origin;
				rigidbody.velocity = Vector3.zero;
				state = PushState.Stop;
			}
			break;
		case PushState.Stop:
			var column = new IntVector3 (1, 0, 0);
			// With either neighbour blocked, the axis is frozen both ways.
			if (WorldSingleton.Lockable(origin + column) &&
			    WorldSingleton.Lockable(origin - column)) {
				rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionX;
			}else{
				rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
			}
			var row = new IntVector3(0, 0, 1);
			if (WorldSingleton.Lockable(origin + row) &&
			    WorldSingleton.Lockable(origin - row)) {
				rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionZ;
			}else{
				rigidbody.constraints |= RigidbodyConstraints.FreezePositionZ;
			}

			if(movement.magnitude > 0.05f){
				// The tests split the plane along its diagonals: +z dominant gives Back, -x Left,
				// +x Right and -z Front. Example: movement (0.02, 0, 0.1) gives Back if the +z
				// cell is lockable.
				if(movement.z > movement.x){
					if(movement.z > -movement.x &&
					   WorldSingleton.Lockable(origin + row)){
						state = PushState.Back;
						// Keeping only the chosen axis and freezing the other drops sideways
						// drift.
						transform.position = origin + new Vector3(0, 0, movement.z);
						rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
					}else if(WorldSingleton.Lockable(origin - column)){
						state = PushState.Left;
						transform.position = origin + new Vector3(movement.x, 0, 0);
						rigidbody.constraints |= RigidbodyConstraints.FreezePositionZ;
					}else{
						// This is the acceleration a for which x + v·dt + a·dt² equals origin,
						// times 1.2. It pulls the block back when the pushed direction is blocked.
						rigidbody.AddForce(1.2f * (origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
					}
				}else{
					if(movement.z > -movement.x &&
					   WorldSingleton.Lockable(origin + column)){
						state = PushState.Right;
						transform.position = origin + new Vector3(movement.x, 0, 0);
						rigidbody.constraints |= RigidbodyConstraints.FreezePositionZ;
					}else if(WorldSingleton.Lockable(origin - row)){
						state = PushState.Front;
						transform.position = origin + new Vector3(0, 0, movement.z);
						rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
					}else{
						rigidbody.AddForce(1.2f * (origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
					}
				}
			}
			break;
		case PushState.Front:
			rigidbody.AddForce(assist * (origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
			// Crossing back past the cell ends the push; going past 0.3 commits the block to a
			// move.
			if(movement.z > 0){
				state = PushState.Stop;
				transform.position = origin;
				rigidbody.velocity = Vector3.zero;
			}
			if(movement.z < -0.3f){
				direction = new IntVector3(0,0,-1);
				rigidbody.velocity = Vector3.zero;
				state = PushState.Move;
			}
			break;
		case PushState.Back:
			rigidbody.AddForce(assist * (origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
			if(movement.z < 0){
				state = PushState.Stop;
				transform.position = origin;
				rigidbody.velocity = Vector3.zero;
			}
			if(movement.z > 0.3f){
				direction = new IntVector3(0,0,1);
				rigidbody.velocity = Vector3.zero;
				state = PushState.Move;
			}
			break;
		case PushState.Left:
			rigidbody.AddForce(assist * (origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
			if(movement.x > 0){
				state = PushState.Stop;
				transform.position = origin;
				rigidbody.velocity = Vector3.zero;
			}
			if(movement.x < -0.3f){
				direction = new IntVector3(-1,0,0);
				rigidbody.velocity = Vector3.zero;
				state = PushState.Move;
			}
			break;
		case PushState.Right:
			rigidbody.AddForce(assist * (origin - transform.position - rigidbody.velocity * Time.deltaTime) / Time.deltaTime / Time.deltaTime, ForceMode.Acceleration);
			if(movement.x < 0){
				state = PushState.Stop;
				transform.position = origin;
				rigidbody.velocity = Vector3.zero;
			}
			if(movement.x > 0.3f){
				direction = new IntVector3(1,0,0);
				rigidbody.velocity = Vector3.zero;
				state = PushState.Move;
			}
			break;
		}
	}
}
