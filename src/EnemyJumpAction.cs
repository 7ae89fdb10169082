/*
 * Jumps the enemy so that it peaks height above its start and travels the horizontal offset of
 * target. OnActivate applies one velocity change for the whole jump. Update ends the action as
 * soon as the vertical speed turns negative, which is at the peak.
 */
using UnityEngine;

public class EnemyJumpAction : MonoBehaviour
{
	// 構成要素
	private AudioClip jumpClip;
	private Decision Condition = Decision.RequestOccupy;
	private ViewParameter viewParameter;


	// 外部パラメータ
	public float height;
	public Vector3 target = Vector3.zero;


	// 内部パラメータ
	private float timer;


	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		jumpClip = Resources.Load<AudioClip>("General/Charactors/Enemies/res/SE/EnemyJump");

		viewParameter = ViewParameter.Attach(gameObject);
	}


	
	// 開始から一度だけ
	private void OnActivate()
	{
		// 見た目変更
		viewParameter.view = "Jump";

		SoundSingleton.Play(jumpClip, transform.position);

		Vector3 target = this.target;
		float ty = target.y;
		target.y = 0;

		float distance = target.magnitude;

		if (distance > 0)
		{
			Vector3 d = Vector3.Normalize(target);

			// unit is the total flight time: sqrt(2h/g) going up plus sqrt(2(h-ty)/g) coming down.
			// Example: with h 2, ty 0 and g 9.8, unit is about 1.28 s, so a distance of 4 needs a
			// horizontal speed of about 3.13. Max stops a target above height from adding descent
			// time.
			float unit = 1 / (Mathf.Sqrt(Physics.gravity.magnitude / 2) / (Mathf.Sqrt(height) + Mathf.Sqrt(Mathf.Max(0, height - ty))));
			d = d * (distance / unit);

			// sqrt(2gh) is the launch speed that comes to rest exactly height higher; h 2 with g
			// 9.8 gives about 6.26.
			d.y = Mathf.Sqrt(2 * Physics.gravity.magnitude * height);

			rigidbody.AddForce(d, ForceMode.VelocityChange);
		}
		else
		{
			// With no horizontal offset, the jump goes straight up with the same vertical speed.
			rigidbody.AddForce(Vector3.up * Mathf.Sqrt(2 * Physics.gravity.magnitude * height), ForceMode.VelocityChange);
		}
	}


	private void Update()
	{
		if (rigidbody.velocity.y < 0)
		{
			enabled = false;
		}
	}


	// 行動終了時に一度だけ
	private void OnDeactivate()
	{
		// 見た目解除
		viewParameter.view = null;
	}
}
