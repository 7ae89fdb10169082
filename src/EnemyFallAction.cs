/*
 * Shows the fall view while the body has a vertical speed above 0.01 in either direction, with
 * Condition reporting Once. FixedUpdate pushes the body along the public velocity while its speed
 * along that vector is at most maxSpeed.
 */
using UnityEngine;

public class EnemyFallAction : MonoBehaviour
{
	// 構成要素
	private ViewParameter viewParameter;


	// 外部パラメータ
	public Vector3 velocity = Vector3.zero;


	// 内部パラメータ
	float maxSpeed = 4;
	float maxForce = 30;
	private float timer;


	// 条件
	private Decision Condition()
	{
		if (Mathf.Abs(rigidbody.velocity.y) > 0.01f) return Decision.Once;

		return Decision.Idle;
	}


	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		viewParameter = ViewParameter.Attach(gameObject);
	}


	/// <summary>
	/// 開始から一度だけ
	/// </summary>
	private void OnActivate()
	{
		// 見た目変更
		viewParameter.view = "Fall";
	}


	/// <summary>
	/// 処理
	/// </summary>
	private void FixedUpdate()
	{
		// The dot product is the speed along velocity times that vector's length. With the default
		// zero vector, the dot product is 0 and the added force is zero.
		if (enabled && Vector3.Dot(rigidbody.velocity, velocity) <= maxSpeed)
		{
			rigidbody.AddForce(velocity * maxForce);
		}
	}


	// 行動終了時に一度だけ
	private void OnDeactivate()
	{
		// 見た目解除
		viewParameter.view = null;
	}
}
