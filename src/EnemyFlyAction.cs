/*
 * Flies the enemy toward its start position plus direction over period seconds. OnActivate sets a
 * horizontal velocity equal to the horizontal offset divided by period, plus a downward vertical
 * speed. FixedUpdate swaps gravity for a constant upward acceleration, so the body dips and then
 * rises. Update ends the action after period seconds, or once the body is more than 0.1 above the
 * target height.
 */
using UnityEngine;

public class EnemyFlyAction : MonoBehaviour
{
	// 定数
	private float DESCENT = .8f;


	// 外部パラメータ
	public Vector3 direction;
	public float period;


	// 構成要素
	private Decision Condition = Decision.RequestOccupy;
	private ViewParameter viewParameter;
	private float timer;
	private Vector3 force;
	private Vector3 target;


	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		viewParameter = ViewParameter.Attach(gameObject);
	}


	/// <summary>
	/// 開始から一度だけ実行
	/// </summary>
	private void OnActivate()
	{
		// 時を戻す
		timer = 0;

		// 見た目変更
		viewParameter.view = "Fly";

		target = transform.position + direction;

		Vector3 d = direction;
		d.y = 0;

		Vector3 v = d / period;
		// Example: with direction.y 0, DESCENT 0.8 and period 2, the top is sqrt(1)+1 = 2 and the
		// bottom is 2/2/0.8 = 1.25, so vy is 1.6 and the starting vertical velocity is -1.6.
		float vy = (Mathf.Sqrt(Mathf.Abs(1 + direction.y / DESCENT)) + 1) / (period / 2 / DESCENT);
		v.y = -vy;
		rigidbody.velocity = v;
		
		// The upward acceleration is vy²/2/DESCENT. With vy 1.6 that is 1.28/0.8 = 1.6, so the
		// fall stops after 1 second, 0.8 below the start, which is always a depth of DESCENT.
		force = new Vector3(0, (vy * vy / 2) / DESCENT, 0);
	}


	private void Update()
	{
		// The height test lets the action end early once the body climbs past the target.
		if (timer > period || transform.position.y > target.y + .1f)
		{
			enabled = false;
		}
		timer += Time.deltaTime;
	}


	private void FixedUpdate()
	{
		if (enabled)
		{
			// 重力を味方に
			rigidbody.AddForce(force - Physics.gravity, ForceMode.Acceleration);
		}
	}


	// 行動終了時に一度だけ
	private void OnDeactivate()
	{
		// 見た目解除
		viewParameter.view = null;
	}
}
